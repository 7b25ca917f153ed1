/*
 * Drives the level-end result screen, horde mode and the enemy radar through scripted scenes run
 * on the test engine host. Level registers a scene that builds a standard level and a result
 * screen whose serialized references are filled in by reflection, and Boot starts it and hides the
 * result canvas again. OpenAtLevelEnd then kills every enemy and lets time pass so the level ends
 * and the screen opens; tests then fire triggers, buttons or the back key and check texts,
 * animator flags, saved preferences, analytics and the loaded scene. Horde and Radar add their own
 * objects on top of the built level, and the radar tests read blips back through NavBlipReference
 * components.
 */
using System;
using System.Linq;
using System.Reflection;
using DeltaDNA;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Analytics = UnityEngine.Analytics.Analytics;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ResultHordeRadarTests : EngineTest
{
    /// <summary>
    /// Distinct sprite instances and colors let asserts tell which one a radar arrow, blip or star
    /// was given.
    /// </summary>
    static readonly Sprite Empty = new Sprite(), Full = new Sprite(), Up = new Sprite(), Down = new Sprite();
    static readonly Color Special = Color.red, UpColor = Color.green, DownColor = Color.blue;

    static void Set(object target, params (string field, object value)[] fields)
    {
        // Each pair goes through ComponentProxy.SetFieldValue, so private fields can be set by
        // name.
        foreach (var (field, value) in fields) ComponentProxy.SetFieldValue(target, field, value);
    }

    static GameObject Child(string name, GameObject parent, params Type[] components)
    {
        // LevelScene.NewChild makes the child; the listed component types are then added in order.
        GameObject child = LevelScene.NewChild(name, parent);
        foreach (Type type in components) child.AddComponent(type);
        return child;
    }

    static GameObject At(GameObject go, float x, float y, float z) { go.transform.position = new Vector3(x, y, z); return go; }

    /// <summary>
    /// Scenes are only registered here; nothing is built until the host boots or loads them.
    /// </summary>
    static void Level(string name, Action extra = null)
    {
        EngineHost.AddScene(name, () =>
        {
            LevelScene.Build();
            // The managers sit on a Game object under a Level root that the result screen and
            // analytics use.
            Child("Game", new GameObject("Level"), typeof(PointSystemManager), typeof(UIPoitSystemController), typeof(ABTest_LevelTimer), typeof(BackButton), typeof(LevelAnalytics));
            GameObject canvas = new GameObject("ResultCanvas");
            GameObject screen = Child("ResultScreen", canvas, typeof(Animator), typeof(ScoreCounterTrigger));
            ResultScreenController rs = screen.AddComponent<ResultScreenController>();
            // Every private [SerializeField] field of ResultScreenController that holds a
            // Component or a GameObject gets its own child of the screen, named after the field.
            foreach (FieldInfo f in typeof(ResultScreenController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.IsDefined(typeof(SerializeField)) && (f.FieldType.IsSubclassOf(typeof(Component)) || f.FieldType == typeof(GameObject))))
            {
                // GameObject fields get a child carrying an Animator, so the field can also be
                // used with animator calls.
                Type add = f.FieldType == typeof(GameObject) ? typeof(Animator) : f.FieldType;
                // Every GameObject already has a Transform, so Transform fields get a plain child
                // with nothing added.
                GameObject go = add == typeof(Transform) ? Child(f.Name, screen) : Child(f.Name, screen, add);
                f.SetValue(rs, f.FieldType == typeof(GameObject) ? go : (object)go.GetComponent(f.FieldType));
            }
            // These values overwrite what the loop assigned: the screen's own Animator, two star
            // sprites, the canvas and three star images named star0 to star2.
            Set(rs, ("resultScreenAnim", screen.GetComponent<Animator>()), ("starsSprites", new[] { Full, Empty }), ("parentCanvas", canvas),
                ("stars", Enumerable.Range(0, 3).Select(i => Child("star" + i, screen, typeof(Image))).ToArray()));
            extra?.Invoke();
        });
    }

    // The result canvas is saved active, so the screen registers and starts, then hides.
    static ResultScreenController Boot()
    {
        EngineHost.Boot();
        EngineHost.Step();
        ResultScreenController screen = Object.FindObjectOfType<ResultScreenController>();
        // Hidden so that the tests can see the level end open it again.
        GameObject.Find("ResultCanvas").SetActive(false);
        return screen;
    }

    static void KillEnemies()
    {
        // 1000 damage is given to each Stats under the enemy manager, including inactive children.
        foreach (Stats stats in Object.FindObjectOfType<EnemyManager>().GetComponentsInChildren<Stats>())
            stats.Damage(1000f, Vector3.forward, Vector3.zero);
    }

    /// <summary>
    /// FindObjectsOfTypeAll also finds animators on inactive objects, which GameObject.Find would
    /// miss.
    /// </summary>
    static Animator Anim(string name) { return Resources.FindObjectsOfTypeAll<Animator>().First(a => a.name == name); }

    static string Txt(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static ResultScreenController OpenAtLevelEnd(string level = "Level1", params string[] others)
    {
        Level(level);
        // Each extra name becomes a scene holding a single object of that name, so a load can be
        // seen through SceneManagement.Name.
        foreach (string name in others) EngineHost.AddScene(name, () => new GameObject(name));
        ResultScreenController screen = Boot();
        EngineHost.Step();
        KillEnemies();
        // 0.2 s after the kill is enough for the screen to open in these tests.
        EngineHost.Run(0.2f);
        return screen;
    }

    [Fact]
    public void LevelEndOpensTheScreenWithTheScoresSubmitsThemEndsTheTimerThenSavesGoldAndOverallScore()
    {
        // The delta analytics SDK is started so the missionCompleted event is recorded.
        DDNA.Instance.StartSDK("key", "", "");
        PlayerPrefs.SetInt("OverallScore", 1000);
        PlayerPrefs.SetInt("BlockCurrency", 50);
        ResultScreenController screen = OpenAtLevelEnd();

        // Points, level bonus, time bonus and difficulty add up to the final score: 100 + 500 +
        // 1790 + 0 = 2390.
        Assert.Equal(new[] { 100, 500, 1790, 0, 2390 }, Object.FindObjectOfType<UIPoitSystemController>().Scores);
        Assert.True(GameObject.Find("ResultCanvas").activeSelf);
        // The finalScore text still reads 0 here because counting only starts on the triggers;
        // OverAllScore shows the stored 1000.
        Assert.Equal(new[] { "100", "500", "1790", "0", "0", "1", "23", "Level 1 Cleared!", "Finish Level 1", "1000" },
            new[] { "pointsCollected", "levelBonusScore", "timeBonusScore", "dificultyScore", "finalScore", "cubesCollected", "goldText", "level", "FinishedLevelLabel", "OverAllScore" }.Select(Txt));
        // The 2390 total is submitted to the first level's leaderboard.
        Assert.Equal(2390L, PlayGamesPlatform.Instance.BestScores["LEADERBOARD_ID_LEVEL_1"]);
        Assert.Equal("Level1", Assert.Single(DDNA.Instance.RecordedEvents, e => e.Name == "missionCompleted").Parameters["missionName"]);

        // Starting balance 50 plus the 23 cubes shown in goldText gives 73.
        screen.AddGoldCubes();
        Assert.Equal(50 + 23, BlockCurrency.Balance);
        EngineHost.Step();
        // One step later the counting text has not reached the new total yet.
        Assert.NotEqual("x 73", Txt("CubesScore"));
        // Closed mid-count and shown again, the screen counts anew.
        GameObject canvas = GameObject.Find("ResultCanvas");
        screen.CloseResultsScreen();
        canvas.SetActive(true);
        screen.gameObject.SetActive(true);
        // Adding again brings the balance to 73 + 23 = 96, which the text reaches within 1.1 s.
        screen.AddGoldCubes();
        EngineHost.Run(1.1f);
        Assert.Equal("x 96", Txt("CubesScore"));
        screen.SetOverAllScore();
        // The stored 1000 plus this level's 2390 gives 3390.
        Assert.Equal(3390, PlayerPrefs.GetInt("OverallScore"));
        EngineHost.Run(1.1f);
        Assert.Equal("3390", Txt("OverAllScore"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void TriggersCountTheFinalScoreUpStageByStageThenShowItAndTheStars()
    {
        OpenAtLevelEnd("Level4");
        ScoreCounterTrigger trigger = Object.FindObjectOfType<ScoreCounterTrigger>();
        // The first trigger starts counting the final score; after one step it has only climbed
        // part of the way to the first stage's 100.
        trigger.triggerCounter0();
        EngineHost.Step();
        Assert.InRange(int.Parse(Txt("finalScore")), 1, 99);
        // Each stage gets 0.5 s to finish before its value is read and the next trigger fires; the
        // last entry is a no-op so the fourth value is read too.
        var after = new[] { trigger.triggerCounter1, trigger.triggerCounter2, trigger.triggerCounter3, () => { } }
            .Select(next => { EngineHost.Run(0.5f); string score = Txt("finalScore"); next(); return score; }).ToArray();
        // Level 4: 100 enemy block points, 2000 level bonus, 2390 time bonus, 250 difficulty.
        Assert.Equal(new[] { "100", "2100", "4490", "4740" }, after);

        trigger.triggerCounter4();
        // Six seconds lets the fly-in score, gold object and leaderboard animation settle.
        EngineHost.Run(6f);
        Assert.Equal("4740", Txt("finalScoreFly"));
        Assert.True(GameObject.Find("GoldObject").activeSelf);
        Assert.True(Anim("ResultScreen").GetBool("leaderboard"));
        // Difficulty 1 (levels 4-6): the second star full, the third empty.
        Assert.Equal(new[] { Full, Empty }, new[] { "star1", "star2" }.Select(s => GameObject.Find(s).GetComponent<Image>().sprite));
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData("GoHome", "Level1", 0, "Menu", 0, 0)]
    [InlineData("Retry", "Level1", 0, "Level1", 0, 0)]
    [InlineData("NextLevel", "Level1", 0, "Level1", 2, 1)]
    [InlineData("NextLevel", "Level1", 1, "Level1", 0, 0)]
    [InlineData("NextLevel", "Level9", 0, "LevelSelect", 10, 1)]
    [InlineData("NextLevel", "Level9Horde", 0, "Menu", 10, 1)]
    public void ButtonsGoHomeRetryOrRecordTheNextLevelAndFinishTheGame(string button, string level, int finished, string scene, int zoom, int fromMenu)
    {
        PlayerPrefs.SetInt("GameFinished", finished);
        ResultScreenController screen = OpenAtLevelEnd(level, "LevelSelect", "Menu");
        GameObject player = GameObject.Find("Player"), rateUs = GameObject.Find("RateUs");
        rateUs.SetActive(false);
        // Level9 and Level9Horde are the last levels here; NextLevel from them finishes the game.
        bool last = level.StartsWith("Level9");

        // The button handler is called by name through reflection so one test covers all three
        // buttons.
        typeof(ResultScreenController).GetMethod(button).Invoke(screen, null);
        EngineHost.Run(0.1f);

        Assert.Equal(scene, SceneManagement.Name);
        // The player is gone after Home or Retry and after NextLevel on a last level; it stays for
        // a plain next level.
        Assert.Equal(button != "NextLevel" || last, !player);
        // NextLevel from Level1 with the game unfinished records level 2 to zoom to and a return
        // from the menu; with GameFinished already 1 it records neither and the scene stays
        // Level1.
        Assert.Equal(new[] { zoom, fromMenu, last ? 1 : finished }, new[] { "LevelToZoom", "ComesFromMenu", "GameFinished" }.Select(k => PlayerPrefs.GetInt(k)));
        // The rate-us prompt, hidden beforehand, is shown only for NextLevel on a level that is
        // not last.
        Assert.Equal(button == "NextLevel" && !last, rateUs && rateUs.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NextLevelWithoutAUIManagerLoadsTheNextScene()
    {
        ResultScreenController screen = OpenAtLevelEnd("Level1", "Level2");
        // Without the UIManager, NextLevel is expected to load Level2 directly.
        Object.DestroyImmediate(Object.FindObjectOfType<UIManager>());
        screen.NextLevel();
        EngineHost.Run(0.1f);
        Assert.Equal("Level2", SceneManagement.Name);
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData("Level1", "LevelSelect")]
    [InlineData("Level5Horde", "Menu")]
    public void BackKeyCancelsTheCountingToTheEndStateClosesTheScreenAndLeaves(string level, string scene)
    {
        OpenAtLevelEnd(level, "LevelSelect", "Menu");
        // Counting is started so that the back key has something to cut short.
        Object.FindObjectOfType<ScoreCounterTrigger>().triggerCounter0();
        EngineHost.Step();
        Text[] scores = new[] { "finalScore", "finalScoreFly" }.Select(n => GameObject.Find(n).GetComponent<Text>()).ToArray();
        Animator[] anims = new[] { "leaderboardAnim", "anim", "ResultScreen" }.Select(Anim).ToArray();
        GameObject canvas = GameObject.Find("ResultCanvas");
        // Scores[4] is the final total both score texts must jump to.
        string total = Object.FindObjectOfType<UIPoitSystemController>().Scores[4].ToString();

        // The key is held for the next step so the screen handles it in Update.
        Input.SetKey(KeyCode.Escape, true);
        EngineHost.Step();

        Assert.Equal(new[] { total, total }, scores.Select(t => t.text));
        // Each animator is paired by index with one flag: leaderboardAnim with open, anim with
        // CancelAnimation, ResultScreen with leaderboard.
        Assert.Equal(new[] { true, true, true }, new[] { "open", "CancelAnimation", "leaderboard" }.Select((n, i) => anims[i].GetBool(n)));
        Assert.False(canvas.activeSelf);
        // Level1 returns to LevelSelect; the horde level returns to Menu.
        Assert.Equal(scene, SceneManagement.Name);
        AssertNoScriptErrors();
    }

    // LevelScene's enemy, with a NavMeshAgent, is every wave's prefab.
    static void Horde()
    {
        GameObject prefab = GameObject.Find("Enemy"), hud = new GameObject("HUD");
        // Unparented so the spawned enemies are clones of it rather than one of the enemies the
        // tests count.
        prefab.transform.SetParent(null);
        // Horde enemies need a NavMeshAgent.
        prefab.AddComponent<UnityEngine.AI.NavMeshAgent>();
        GameObject panel = Child("horde_wave_panel", hud, typeof(Animator));
        foreach (string text in new[] { "wave_number_text", "wave_timer_text", "end_wave_text", "enemy_counter_text" })
            Child(text, panel, typeof(Text));
        panel.SetActive(false);
        Child("radar_panel", hud);
        ABTest_HordeModeManager horde = new GameObject("Horde").AddComponent<ABTest_HordeModeManager>();
        // Ten waves spawning every 0.5 s from two points at x = -30 and x = 30; wave 1 has two
        // enemies and every later wave one.
        Set(horde, ("enemyManagerObject", GameObject.Find("Enemies")), ("wavesSpawnRate", Enumerable.Repeat(0.5f, 10).ToArray()),
            ("spawnPoints", new[] { At(new GameObject(), -30f, 0f, 0f).transform, At(new GameObject(), 30f, 0f, 0f).transform }),
            ("wavesNumberOfTotalEnemies", new[] { 2, 1, 1, 1, 1, 1, 1, 1, 1, 1 }), ("timeToWaitBetweenWaves", 1f), ("objectSpawnRate", 1f),
            ("objectsSpawnPoints", new[] { At(new GameObject(), 20f, 1f, 5f).transform }), ("healthPack", new GameObject("HealthPack")),
            ("weaponsList", new[] { new GameObject("WeaponPickup") }));
        // Every wave uses the same prefab.
        for (int w = 1; w <= 10; w++) Set(horde, ("wave" + w + "Enemies", new[] { prefab }));
    }

    [Fact]
    public void HordeRunsTenWavesThenOpensTheResultScreen()
    {
        // A fixed seed keeps the random spawn choices the same on every run.
        Random.InitState(7);
        Level("Level5Horde", Horde);
        Boot();
        GameObject panel = GameObject.Find("horde_wave_panel"), canvas = Resources.FindObjectsOfTypeAll<Transform>().First(t => t.name == "ResultCanvas").gameObject;
        Transform enemies = Object.FindObjectOfType<EnemyManager>().transform;
        // The radar panel is hidden while the horde runs and comes back at the end.
        Assert.Null(GameObject.Find("radar_panel"));

        // At 2.6 s the first wave's count-down shows 3; by 5.6 s it reads 0.
        EngineHost.Run(2.6f);
        Assert.Equal(new[] { "1", "3" }, new[] { "wave_number_text", "wave_timer_text" }.Select(Txt));
        EngineHost.Run(3f);
        Assert.Equal("0", Txt("wave_timer_text"));
        EngineHost.Run(1.6f);
        Assert.Equal("1", Txt("enemy_counter_text"));
        EngineHost.Run(1.5f);
        // Both of wave 1's enemies have spawned by 8.7 s.
        Assert.Equal(2, enemies.childCount);
        Assert.Equal("2", Txt("enemy_counter_text"));
        // Spawned enemies stand at one of the two spawn points and have follow and listen
        // distances of 1000.
        Assert.All(enemies.GetComponentsInChildren<Enemy>(), e => Assert.Equal(new[] { 30f, 1000f, 1000f }, new[] { Mathf.Abs(e.transform.position.x), e.distance.follow, e.distance.listen }));

        KillEnemies();
        EngineHost.Run(3f);
        Assert.Equal(new[] { "0", "End of wave 1" }, new[] { "enemy_counter_text", "end_wave_text" }.Select(Txt));
        // Steps and kills repeat until the level-completed event appears; the 10000 bound stops
        // the loop if it never does.
        for (int i = 0; i < 10000 && !Analytics.Events.Any(e => e.name == "Level5Completed"); i++)
        {
            EngineHost.Step();
            KillEnemies();
        }

        var completed = Assert.Single(Analytics.Events, e => e.name == "Level5Completed").data;
        Assert.Equal(new object[] { 0, 0, 0 }, new[] { "NumberOfDeaths", "NumberOfDeathWatches", "NumberOfAmmoWatches" }.Select(k => completed[k]));
        // Only a range is checked, since the total depends on the step-by-step kills.
        Assert.InRange((float)completed["TimeToFinishLevel"], 80f, 150f);
        var level = Assert.Single(Analytics.Events, e => e.name == "LevelAnalytics").data;
        Assert.Equal(new object[] { 10, true }, new[] { level["Waves"], level["IsLevelFinished"] });
        Assert.Equal("End of wave 10", Txt("end_wave_text"));
        // With time stopped, the result canvas still appears between 2.9 and 3.1 s, so the delay
        // after the last wave is expected not to depend on the time scale.
        Time.timeScale = 0f;
        EngineHost.Run(2.9f);
        Assert.False(canvas.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(canvas.activeSelf);

        // Clones that are not enemies are the health packs and weapon pickups spawned during the
        // waves.
        Transform[] pickups = Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)") && !t.GetComponent<Enemy>()).ToArray();
        Assert.Equal(new[] { "HealthPack(Clone)", "WeaponPickup(Clone)" }, pickups.Select(t => t.name).Distinct().OrderBy(n => n));
        // Pickups are expected within x 20 to 25.5 at the object spawn point's height 1 and depth
        // 5.
        Assert.All(pickups, t => Assert.True(t.position.x >= 20f && t.position.x <= 25.5f && t.position.y == 1f && t.position.z == 5f));

        // The manager is disabled, after which the wave panel is hidden and the radar panel is
        // found again.
        Object.FindObjectOfType<ABTest_HordeModeManager>().enabled = false;
        Assert.False(panel.activeSelf);
        Assert.NotNull(GameObject.Find("radar_panel"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void AWaveSpawningEveryFiveSecondsEndsOnlyOnceItsEnemiesHaveAllSpawnedAndDied()
    {
        // Slowing spawning to every 5 s spreads wave 1's two enemies across separate times.
        Level("Level5Horde", () => { Horde(); Set(Object.FindObjectOfType<ABTest_HordeModeManager>(), ("wavesSpawnRate", Enumerable.Repeat(5f, 10).ToArray())); });
        Boot();

        // Spawning starts at 6.5 s, so the enemies come at 11.5 and 16.5 s.
        EngineHost.Run(12f);
        // At 12 s only the first enemy is out and the wave has not ended.
        Assert.Equal(new[] { "1", "" }, new[] { "enemy_counter_text", "end_wave_text" }.Select(Txt));
        KillEnemies();
        EngineHost.Run(5f);
        // Killing the first enemy before the second spawns does not end the wave.
        Assert.Equal(new[] { "1", "" }, new[] { "enemy_counter_text", "end_wave_text" }.Select(Txt));
        KillEnemies();
        EngineHost.Run(2f);
        // Only after both spawned enemies are dead does the end-of-wave text appear.
        Assert.Equal("End of wave 1", Txt("end_wave_text"));
        // Wave 2 spawns only after its count-down.
        EngineHost.Run(4f);
        // 4 s later wave 2 is still counting down, so no enemy is out.
        Assert.Equal("0", Txt("enemy_counter_text"));
        AssertNoScriptErrors();
    }

    // The radar's children are joystick bases it clears; blips go on the NavRadar image beside it.
    static NewRadarScript Radar(bool edge, bool mapRotation)
    {
        GameObject enemies = GameObject.Find("Enemies"), vehicles = new GameObject("NPCVehicles");
        // High and Low sit 20 above and below ground, beyond the 5 height checked, so they get up
        // and down arrows.
        At(Child("High", enemies, typeof(Enemy)), 3f, 20f, 4f);
        At(Child("Low", enemies, typeof(Enemy)), 0f, -20f, 5f);
        // Far is placed well outside the radar's 50 distance.
        At(Child("Far", enemies, typeof(Enemy)), 60f, 0f, 80f);
        At(Child("Tank", vehicles), -5f, 0f, 0f);
        // Tank and Truck are NPC vehicles; Tank gets a position, Truck keeps its default.
        Child("Truck", vehicles);

        GameObject hud = new GameObject("RadarHUD"), map = Child("Radar", hud);
        Child("JoystickBase", map);
        NewRadarScript radar = map.AddComponent<NewRadarScript>();
        // The radar covers a distance of 50, uses the given rotation and edge settings, and gives
        // special enemies twice the arrow size in their own color.
        Set(radar, ("distance", 50), ("mapRotation", mapRotation), ("shouldEdge", edge), ("navSprites", Full),
            ("navCompass", Child("Compass", hud, typeof(Image)).GetComponent<Image>()), ("navRadar", Child("NavRadar", hud, typeof(Image)).GetComponent<Image>()),
            ("heightToCheck", 5f), ("upArrowColor", UpColor), ("downArrowColor", DownColor), ("upArrow", Up), ("downArrow", Down), ("arrowsSize", 1f),
            ("hasSpecialEnemy", true), ("specialEnemyColor", Special), ("specialArrowSize", 2f));
        return radar;
    }

    static Transform NavRadar { get { return GameObject.Find("NavRadar").transform; } }

    static NavBlipReference Blip(string target)
    {
        Transform t = GameObject.Find(target).transform;
        // Blips may be inactive, so inactive children are searched too.
        return NavRadar.GetComponentsInChildren<NavBlipReference>(true).FirstOrDefault(b => b.m_NavBlipReference == t);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void RadarMakesABlipPerEnemyPlacesItAndTurnsWithThePlayer(bool edge, bool mapRotation)
    {
        NewRadarScript radar = null;
        EngineHost.AddScene(LevelScene.Name, () => { LevelScene.Build(); radar = Radar(edge, mapRotation); });
        EngineHost.Boot();
        EngineHost.Run(0.9f);
        // At 0.9 s the radar has made no blip for the level's enemy yet; by 1.1 s it has.
        Assert.Null(Blip("Enemy"));
        EngineHost.Run(0.2f);

        // The radar clears the joystick base it starts with.
        Assert.Null(GameObject.Find("JoystickBase"));
        Assert.Equal(5, NavRadar.childCount);
        Vector3 player = GameObject.Find("Player").transform.position;
        NavBlipReference near = Blip("Enemy"), far = Blip("Far"), tank = Blip("Tank");
        Assert.True(near.gameObject.activeSelf && near.GetComponent<Image>().enabled && !near.transform.GetChild(0).gameObject.activeSelf);
        // The level's enemy blip sits at its offset from the player in the radar's plane, with
        // world z mapped to local y.
        Assert.Equal(new Vector3(-player.x, 10f - player.z, 0f), near.transform.localPosition);
        Assert.Equal(edge, far.gameObject.activeSelf);
        // With edging on, the out-of-range Far blip is kept and pinned at the radar's distance of
        // 50.
        if (edge) Assert.Equal(50f, far.transform.localPosition.magnitude, 3);
        foreach (var (name, sprite, color) in new[] { ("High", Up, UpColor), ("Low", Down, DownColor) })
        {
            Image arrow = Blip(name).transform.GetChild(0).GetComponent<Image>();
            // Above or below the checked height, the blip's own image is hidden and its first
            // child shows the matching arrow sprite and color.
            Assert.False(Blip(name).GetComponent<Image>().enabled);
            Assert.True(arrow.gameObject.activeSelf && arrow.sprite == sprite && arrow.color == color);
        }
        // The special blip is expected at twice the scale of a normal one, 0.1 against 0.05.
        Assert.Equal(new[] { 0.05f, 0.1f }, new[] { near.transform.localScale.x, tank.transform.localScale.x });
        Assert.Equal(Special, tank.GetComponent<Image>().color);

        GameObject.Find("Player").transform.eulerAngles = new Vector3(0f, 90f, 0f);
        // Destroying the enemy should hide its blip after the next steps.
        Object.Destroy(GameObject.Find("Enemy"));
        EngineHost.Step();
        EngineHost.Step();
        Transform turned = mapRotation ? radar.transform : GameObject.Find("Compass").transform;
        // Turning the player to 90 degrees turns the map to 90 degrees, or the compass to 270
        // degrees when the map does not rotate.
        Assert.Equal(mapRotation ? 90f : 270f, turned.eulerAngles.z, 3);
        Assert.False(near.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void RadarKeptAcrossALoadRebuildsForTheNewLevel()
    {
        EngineHost.AddScene("Level1", () => { LevelScene.Build(); Radar(false, true); });
        EngineHost.AddScene("Level2", () => { LevelScene.Build(); At(GameObject.Find("Enemy"), 7f, 0f, 0f); });
        EngineHost.Boot();
        // The radar HUD survives the scene change so it must adapt to the new level.
        Object.DontDestroyOnLoad(GameObject.Find("RadarHUD"));
        EngineHost.Run(1.2f);
        Assert.Equal(5, NavRadar.childCount);

        SceneManagement.Load("Level2");
        EngineHost.Run(1.2f);

        // The old blips stay, hidden with their targets gone; one new blip for the new enemy.
        NavBlipReference[] blips = NavRadar.GetComponentsInChildren<NavBlipReference>(true);
        // Five blips from Level1 remain, plus one for Level2's enemy.
        Assert.Equal(6, blips.Length);
        NavBlipReference blip = Assert.Single(blips, b => b.gameObject.activeSelf);
        Assert.Same(GameObject.Find("Enemy").transform, blip.m_NavBlipReference);
        // The new blip's x matches the enemy's 7 on the x axis.
        Assert.Equal(7f, blip.transform.localPosition.x, 3);
        AssertNoScriptErrors();
    }
}
