/*
 * HUD and popup tests that build a level with LevelScene, add the pieces one test needs, then
 * drive them through clicks, key presses, collisions and simulated time. Load registers the scene
 * under test plus empty Menu and LevelSelect scenes and steps once. Click runs an action from a
 * component's Update, and Popup fills unset serialized references with generated children so
 * popups run without an editor-made scene. Prompt, Pause, Settings and Carousel build shared
 * setups, and every test ends by checking that no script threw.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerHudTests : EngineTest
{
    // A UI button's click happens inside a frame, so scene loads it asks for wait for the frame's end.
    class Press : MonoBehaviour { public Action act; void Update() { act?.Invoke(); act = null; } }

    /// <summary>
    /// Each call adds a new Press; Update runs its action once and clears it, so Press objects left
    /// behind do nothing on later frames.
    /// </summary>
    static void Click(Action act) { new GameObject("Press").AddComponent<Press>().act = act; EngineHost.Step(); }

    /// <summary>
    /// The key is down for one frame and up for the next, so each call is one separate back press.
    /// </summary>
    static void Escape() { Input.SetKey(KeyCode.Escape, true); EngineHost.Step(); Input.SetKey(KeyCode.Escape, false); EngineHost.Step(); }

    /// <summary>
    /// The Menu scene gets no level content; extras runs after LevelScene.Build so it can find
    /// objects such as Player.
    /// </summary>
    static void Load(string name = LevelScene.Name, Action extras = null)
    {
        EngineHost.AddScene(name, () => { if (name != "Menu") LevelScene.Build(); extras?.Invoke(); });
        // Skips the scene under test so a Menu load does not register Menu twice.
        foreach (string other in new[] { "Menu", "LevelSelect" }.Where(n => n != name)) EngineHost.AddScene(other, () => { });
        EngineHost.Boot();
        EngineHost.Step();
    }

    static GameObject Off(string name, GameObject parent = null)
    {
        GameObject go = parent ? LevelScene.NewChild(name, parent) : new GameObject(name);
        go.SetActive(false); return go;
    }

    static bool On(Component c) { return c.gameObject.activeSelf; }

    // Fills every unset UI reference of a popup, as the editor's scene would.
    static T Popup<T>(GameObject go) where T : MonoBehaviour
    {
        // The component is added first so the loop only fills references it left null.
        T popup = go.AddComponent<T>();
        Func<string, GameObject> part = n => { GameObject p = LevelScene.NewChild(n, go); p.AddComponent<Image>(); p.AddComponent<Animator>(); return p; };
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // && binds tighter than ||, so a field is skipped when it is neither public nor marked
            // SerializeField, or when it already holds a value.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(popup) != null) continue;
            Type t = f.FieldType;
            // A GameObject gets a child with Image and Animator, a Transform that child's
            // transform, GameObject[] three children, Sprite[] two sprites, and WeaponSelectionObj
            // two separate children for image and ammo text; any other Component type gets a child
            // with that component, and anything else stays unset.
            object v = t == typeof(GameObject) ? part(f.Name) : t == typeof(Transform) ? part(f.Name).transform
                : t == typeof(GameObject[]) ? new[] { part("a"), part("b"), part("c") } : t == typeof(Sprite[]) ? new[] { new Sprite(), new Sprite() }
                : t == typeof(WeaponSelectionObj) ? new WeaponSelectionObj { WeaponImg = part(f.Name).GetComponent<Image>(), WeaponAmmo = part(f.Name).AddComponent<Text>() }
                : typeof(Component).IsAssignableFrom(t) ? LevelScene.NewChild(f.Name, go).AddComponent(t) : null;
            if (v != null) f.SetValue(popup, v);
        }
        return popup;
    }

    /// <summary>
    /// Sends OnCollisionEnter with a Collision built from the toucher's collider, then steps one
    /// frame for the effects to land.
    /// </summary>
    static void Touch(Component pickup, Component by) { pickup.SendMessage("OnCollisionEnter", new Collision(by.GetComponent<Collider>())); EngineHost.Step(); }

    /// <summary>
    /// Full health 100 still takes 50 armour, and the data check both pieces: the full suit gives
    /// walk 6, sprint 10, jump 7, the suit helmet and the dino footsteps, while the simple piece
    /// gives 4, 8, 4, the armour helmet and no footsteps.
    /// </summary>
    [Theory]
    [InlineData(false, true, false, 6f)]
    [InlineData(true, false, true, 4f)]
    public void ArmorIsTakenAtFullHealthThenRefusedAtFullArmorAndHealsTheHurtPlayer(bool simple, bool suitHelmet, bool armorHelmet, float walk)
    {
        Load(extras: () =>
        {
            GameObject go = GameObject.Find("Player");
            go.AddComponent<Footsteps>().dinoSteps = new[] { new AudioClip() };
            go.GetComponent<FPSPlayer>().helmetArmor = Off("HelmetArmor", go);
            go.GetComponent<FPSPlayer>().helmetSuit = Off("HelmetSuit", go);
            // Hidden at start so a visible bar proves the pickup showed it.
            GameObject.Find("ArmorUIBar").SetActive(false);
        });
        FPSPlayer p = Object.FindObjectOfType<FPSPlayer>();
        FPSRigidBodyWalker walker = p.FPSWalkerComponent;
        Footsteps steps = p.GetComponent<Footsteps>();
        // Each call builds an identical pickup and steps once so it can start before being
        // touched.
        Func<Pickup_Armor> make = () =>
        {
            Pickup_Armor made = new GameObject("Armor").AddComponent<Pickup_Armor>();
            made.armorToAdd = 50; made.healthToAdd = 30; made.armorVarforFPS = 0.5f; made.simpleArmorPiece = simple;
            made.newWalkSpeed = 6; made.newSpeed = 10; made.newJumpSpeed = 7;
            made.pickupSound = new AudioClip(); made.fullSound = new AudioClip();
            EngineHost.Step();
            return made;
        };
        Pickup_Armor armor = make();
        Touch(armor, p);
        // (bool)armor is false once the pickup object is destroyed, which marks it as taken.
        Assert.Equal((false, armor.pickupSound, 100f, true, 0.5f, 50f, 50f), ((bool)armor, AudioSource.playedAtPoint.Single().clip, p.hitPoints, p.isArmored, p.armorVar, p.armorPoints, p.maximumArmorPoints));
        Assert.Equal((true, "AP: 50", suitHelmet, armorHelmet), (Locator.Get<UIManager>().ArmorUIBar.activeSelf, UIInformationManager.Instance.m_ArmorText.text, p.helmetSuit.activeSelf, p.helmetArmor.activeSelf));
        Assert.Equal((walk, simple ? 8f : 10f, simple ? 4f : 7f, simple ? null : steps.dinoSteps), (walker.walkSpeed, walker.sprintSpeed, walker.jumpSpeed, steps.footSteps));

        // The bar shows even on a refused pickup, as Pickup_Armor says.
        armor = make();
        Locator.Get<UIManager>().ArmorUIBar.SetActive(false);
        Touch(armor, p);
        // Armour is already 50 of 50, so this pickup stays and plays fullSound.
        Assert.Equal((true, armor.fullSound, true), ((bool)armor, AudioSource.playedAtPoint.Last().clip, Locator.Get<UIManager>().ArmorUIBar.activeSelf));
        // 40 + 30 healing = 70, and the pickup is taken even though armour is still full.
        p.hitPoints = 40f;
        Touch(armor, p);
        Assert.Equal((false, armor.pickupSound, 70f), ((bool)armor, AudioSource.playedAtPoint.Last().clip, p.hitPoints));
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Kills the player with a Die message, stops time and adds the prompt with its saveText set;
    /// callers pass a Text to read the offer later.
    /// </summary>
    static SaveLifeScript Prompt(out FPSPlayer player, Text text = null)
    {
        player = Object.FindObjectOfType<FPSPlayer>();
        player.SendMessage("Die");
        Time.timeScale = 0f;
        SaveLifeScript save = new GameObject("SavePrompt").AddComponent<SaveLifeScript>();
        ComponentProxy.SetFieldValue(save, "saveText", text ?? new GameObject("SaveText").AddComponent<Text>());
        return save;
    }

    [Theory]
    [InlineData(false, 1, "")]
    [InlineData(true, 0, "Continue for free!")]
    public void SaveLifeWaitsASecondThenRevivesShieldsAndCountsTheAdUnlessNoAds(bool noAds, int ads, string offer)
    {
        // These counters are among those the revive must bump once per watched ad.
        Load(extras: () => new GameObject("Counters", typeof(LevelAnalytics), typeof(ABTest_AdCounter), typeof(BalanceCentral)));
        Locator.Get<LaunchController>().NoAds = noAds;
        UIManager ui = Locator.Get<UIManager>();
        ui.m_InvulnerabilityPanel = Off("Shield", ui.gameObject);
        BalanceCentral.instance.UseNewSettings("{\"invulnerabilityDuration\":5}");
        Text text = new GameObject("SaveText").AddComponent<Text>();
        SaveLifeScript save = Prompt(out FPSPlayer player, text);

        // A click straight after death does nothing: health stays 0 and the prompt stays open.
        Click(save.SaveLife);
        Assert.Equal((0f, true), (player.hitPoints, On(save)));

        EngineHost.Run(1f);
        // A fallen player at y = -40 is expected back at the origin after the revive.
        player.transform.position = new Vector3(0f, -40f, 3f);
        save.FallingDown();
        Click(save.SaveLife);

        Assert.Equal((100f, Vector3.zero, true, true, false, 1f, offer), (player.hitPoints, player.transform.position, player.MouseLookComponent.enabled, player.FPSWalkerComponent.enabled, On(save), Time.timeScale, text.text));
        // One ad_start event with placement Ad5Death is expected when ads run, none with NoAds.
        Assert.Equal(ads, Analytics.Events.Count(e => e.name == "ad_start" && (string)e.data["placement_id"] == "Ad5Death"));
        Assert.Equal((ads, ads, ads, ads), (AnalyticsManager.Instance.m_NumberOfDeathWatches, Object.FindObjectOfType<LevelAnalytics>().deathAds, ABTest_AdCounter.instance.AdCount, ui.AdsCount));
        // With invulnerabilityDuration 5 the shield is still up at 4.9 s and down by 5.1 s.
        EngineHost.Run(4.9f);
        bool shielded = ui.m_InvulnerabilityPanel.activeSelf;
        EngineHost.Run(0.2f);
        Assert.Equal((true, false), (shielded, ui.m_InvulnerabilityPanel.activeSelf));
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Zero restarts used reloads the level and counts one; two used sends a level to LevelSelect
    /// and resets to 0; Horde1 goes to Menu. The player always ends at 0 health and destroyed, with
    /// time running.
    /// </summary>
    [Theory]
    [InlineData(LevelScene.Name, 0, LevelScene.Name, 1)]
    [InlineData(LevelScene.Name, 2, "LevelSelect", 0)]
    [InlineData("Horde1", 2, "Menu", 0)]
    public void DontSaveKillsThePlayerThenReloadsOrEndsTheRun(string scene, int restartsUsed, string next, int restartsAfter)
    {
        Load(scene);
        PlayerPrefs.SetInt("PowerUpRestartsUsed", restartsUsed);
        SaveLifeScript save = Prompt(out FPSPlayer player);
        // Nonzero health shows that DontSave itself kills the player.
        player.hitPoints = 20f;
        EngineHost.Run(1f);
        Click(save.DontSave);

        Assert.Equal((0f, false, next, restartsAfter, 1f), (player.hitPoints, (bool)player, SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("PowerUpRestartsUsed"), Time.timeScale));
        AssertNoScriptErrors();
    }

    static PauseManager Pause(Sprite reward = null)
    {
        PauseManager pause = Popup<PauseManager>(Off("Pause"));
        pause.m_OtherGames = new[] { "A", "B", "C" }.Select(n => new OtherGamesButtonObj { GameName = n, GameLink = "https://" + n, GameImage = new Sprite() }).ToArray();
        ComponentProxy.SetFieldValue(pause, "weaponReward", new UIWeaponReward { m_Sprites = new[] { reward, new Sprite() } });
        return pause;
    }

    // The level's gun plus a knife, a locked weapon, one with id 0 and a pistol.
    static void Carousel()
    {
        // The level's gun becomes an unlocked Crossbow; the clones copy it and override these
        // fields.
        Weapon gun = GameObject.Find("Gun").GetComponent<Weapon>();
        gun.id = WeaponID.Crossbow; gun.unlocked = true;
        // Ammo is ten times bullets: Knife 2/20, Locked 4/40, Fists 5/50, Pistol 3/30.
        foreach (var (name, id, unlocked, bulletsLeft) in new[] { ("Knife", WeaponID.Bow, true, 2), ("Locked", WeaponID.FireBow, false, 4), ("Fists", WeaponID.None, true, 5), ("Pistol", WeaponID.IceBow, true, 3) })
        {
            Weapon w = Object.Instantiate(gun, gun.transform.parent);
            w.name = name; w.id = id; w.unlocked = unlocked; w.startedWeapon = false; w.bulletsLeft = bulletsLeft; w.ammo = bulletsLeft * 10;
        }
    }

    [Fact]
    public void ThePauseScreenShowsTheLevelAndClosingSelectsTheCentredWeapon()
    {
        Sprite reward = new Sprite();
        Load(extras: Carousel);
        PauseManager pause = Pause(reward);
        EngineHost.Run(1.5f);
        Time.timeScale = 0f;
        pause.gameObject.SetActive(true);

        // 1.5 s of play shows as "00:01", in whole seconds.
        Assert.Equal(("00:01", UIInformationManager.Instance.m_EnemyText.text, "Finish mission within 03:00 to win", reward), (pause.m_TimeText.text, pause.m_EnemyText.text, pause.m_MissionText.text, pause.m_MissionRewardImage.sprite));
        Assert.Same(pause.m_OtherGames.Single(g => g.GameName == pause.m_OtherGameNameField.text).GameImage, pause.m_OtherGameSpriteField.sprite);
        // The 4/40 and 5/50 weapons never appear, so the ring holds Gun, Knife and Pistol: Pistol
        // on the left, Gun in the middle with 30/150, Knife on the right.
        Assert.Equal(("Gun", "3/30", "30/150", "2/20"), (pause.m_WeaponName.text, pause.LeftWeapon.WeaponAmmo.text, pause.MidWeapon.WeaponAmmo.text, pause.RightWeapon.WeaponAmmo.text));
        Click(pause.RightWeaponButton);
        // Right moves to the knife, shown as Machete, and wraps so Pistol's 3/30 is now on its
        // right.
        Assert.Equal(("Machete", "2/20", "3/30"), (pause.m_WeaponName.text, pause.MidWeapon.WeaponAmmo.text, pause.RightWeapon.WeaponAmmo.text));
        Click(pause.LeftWeaponButton);
        Click(pause.LeftWeaponButton);
        // Two left moves go Knife, Gun, Pistol, leaving Gun's 30/150 on the right.
        Assert.Equal(("Pistol", "30/150"), (pause.m_WeaponName.text, pause.RightWeapon.WeaponAmmo.text));

        Click(pause.ClosePauseCanvas);
        PlayerWeapons weapons = Object.FindObjectOfType<PlayerWeapons>();
        // Closing resumes time and equips the centred Pistol, id IceBow.
        Assert.Equal((1f, WeaponID.IceBow, "Pistol"), (Time.timeScale, weapons.currentWeaponID, weapons.activeWeapon.name));
        AssertNoScriptErrors();
    }

    [Fact]
    public void ThePauseButtonsOpenTheOtherGameRestartAndReturnToMenu()
    {
        Load();
        PauseManager pause = Pause();
        pause.gameObject.SetActive(true);
        Click(pause.OpenOtherGameLink);
        Assert.Equal(("https://" + pause.m_OtherGameNameField.text, "ClickOtherGame"), (Application.openedURLs.Single(), Analytics.Events.Last().name));

        UIManager ui = Locator.Get<UIManager>();
        Time.timeScale = 0f;
        Click(pause.RestartLevel);
        // Restart destroys the UI manager with the old scene, so a fresh popup is built for the
        // menu check.
        Assert.Equal((false, LevelScene.Name, 1f), ((bool)ui, SceneManager.GetActiveScene().name, Time.timeScale));

        pause = Pause();
        pause.gameObject.SetActive(true);
        Time.timeScale = 0f;
        Click(pause.ReturnToMenu);
        Assert.Equal(("Menu", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
        AssertNoScriptErrors();
    }

    static SettingsManager Settings(Sprite on = null, Sprite off = null)
    {
        // The toggle's left and right images sit on the settings and FPS text objects; onSprite
        // marks the active side.
        SettingsManager settings = Popup<SettingsManager>(Off("Settings"));
        settings.MyPauseCanvas = Off("PauseCanvas");
        settings.m_CameraMoveTouch = new GameObject("CameraTouch");
        object toggle = new SettingsManager.ToggleButton();
        ComponentProxy.SetFieldValue(toggle, "left", settings.m_SettingsText.gameObject.AddComponent<Image>());
        ComponentProxy.SetFieldValue(toggle, "right", settings.m_FpsText.gameObject.AddComponent<Image>());
        ComponentProxy.SetFieldValue(toggle, "onSprite", on); ComponentProxy.SetFieldValue(toggle, "offSprite", off);
        ComponentProxy.SetFieldValue(settings, "toggleButton", toggle);
        return settings;
    }

    [Fact]
    public void InTheMenuClosingSettingsResumesUnlessRateUsWasClickedAndToggleFPSFlips()
    {
        Load("Menu", () => new GameObject("Launch", typeof(LaunchController), typeof(FPSDisplay)).GetComponent<FPSDisplay>().enabled = false);
        Sprite on = new Sprite(), off = new Sprite();
        SettingsManager settings = Settings(on, off);
        FPSDisplay fps = Object.FindObjectOfType<FPSDisplay>();
        Image left = settings.m_SettingsText.GetComponent<Image>(), right = settings.m_FpsText.GetComponent<Image>();
        Time.timeScale = 0f;
        settings.gameObject.SetActive(true);
        EngineHost.Step();
        // FPS display starts disabled, so the left shows off and the right on; ToggleFPS swaps
        // them and enables the display.
        Assert.Equal((off, on), (left.sprite, right.sprite));
        Click(settings.ToggleFPS);
        Assert.Equal((on, off, true), (left.sprite, right.sprite, fps.enabled));

        Click(settings.RateUsClicked);
        Click(settings.CloseButtonClicked);
        // After Rate Us, closing keeps time stopped, turns camera touch back on and leaves the
        // menu's pause canvas hidden.
        Assert.Equal((0f, true, false), (Time.timeScale, settings.m_CameraMoveTouch.activeSelf, settings.MyPauseCanvas.activeSelf));
        settings.gameObject.SetActive(true);
        Click(settings.ToggleFPS);
        Click(settings.CloseButtonClicked);
        // Without Rate Us, closing resumes time; the second toggle turned the display back off.
        Assert.Equal((1f, off, false), (Time.timeScale, left.sprite, fps.enabled));
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheBackKeyClosesTheNewestOpenPopupAndSettingsInALevelBringBackThePauseCanvas()
    {
        Load(extras: () => new GameObject("Back", typeof(BackButton), typeof(UIPoitSystemController)));
        PauseManager pause = Pause();
        SettingsManager settings = Settings();
        ResultScreenController results = Popup<ResultScreenController>(Off("Results"));
        Escape();
        // Opened in this order, so settings is newest, then pause, then results.
        foreach (Component popup in new Component[] { results, pause, settings }) popup.gameObject.SetActive(true);
        Assert.False(settings.m_CameraMoveTouch.activeSelf);
        Time.timeScale = 0f;

        Escape();
        // The first press closes settings only, brings the pause canvas back and keeps time
        // stopped.
        Assert.Equal((true, false, true, false, 0f), (On(pause), On(settings), settings.MyPauseCanvas.activeSelf, settings.m_CameraMoveTouch.activeSelf, Time.timeScale));
        Escape();
        Assert.Equal((false, true, 1f), (On(pause), On(results), Time.timeScale));
        // With only the results screen left, the back key goes to LevelSelect.
        Escape();
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheSmallHudPiecesHideFadeFlyShowAndClose()
    {
        Load();
        restartdeactivate restart = new GameObject("Restart").AddComponent<restartdeactivate>();
        PainFade pain = new GameObject("Pain").AddComponent<PainFade>();
        pain.painFadeObj = pain.gameObject;
        PickupIconsPool pool = new GameObject("Icons").AddComponent<PickupIconsPool>();
        pool.destination = new GameObject("Goal").transform;
        pool.destination.position = new Vector3(5f, 0f, 0f);
        IconNavigation[] icons = new[] { "A", "B" }.Select(n => LevelScene.NewChild(n, pool.gameObject).AddComponent<IconNavigation>()).ToArray();
        ParticleSystem[] sparks = icons.Select(i => LevelScene.NewChild("Sparks", i.gameObject).AddComponent<ParticleSystem>()).ToArray();
        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        slider.maxValue = 10f;
        slider.value = 5f;
        Text percent = new GameObject("Percent", typeof(Text), typeof(SensitivityPercentage)).GetComponent<Text>();
        percent.GetComponent<SensitivityPercentage>().m_Slider = slider;
        GameObject daily = new GameObject("DailyReward", typeof(DailyRewardManager));
        PlayAnimation play = daily.AddComponent<PlayAnimation>();
        ComponentProxy.SetFieldValue(play, "timeToClose", 2f);
        Animator gift = new GameObject("Gift").AddComponent<Animator>(), box = new GameObject("Box").AddComponent<Animator>();
        EngineHost.Step();

        // Deactivate hides the night-vision goggles and the crouch button.
        restart.Deactivate();
        UIManager ui = Locator.Get<UIManager>();
        Assert.Equal((false, false), (ui.nightVisionGoggles.activeSelf, ui.crouchButton.activeSelf));

        Texture2D texture = new Texture2D(1, 1);
        pain.FadeIn(Color.red, texture, 2f);
        GUITexture gui = pain.GetComponent<GUITexture>();
        Assert.Equal((Color.red, (Texture)texture), (texture.GetPixel(0, 0), gui.texture));

        // The first call moves the index to 1 and plays only the first icon's sparks.
        pool.CallNextIcon();
        Assert.Equal((1, 1, 0), (pool.index, sparks[0].playCount, sparks[1].playCount));

        Assert.Equal("50%", percent.text);
        // 7.25 of 10 is 72.5%, shown as "72%".
        slider.value = 7.25f;
        Assert.Equal("72%", percent.text);

        play.EnableAnimation(gift);
        play.EnableBox(box);
        // One 0.5 s frame a quarter into the 2 s fade leaves alpha between 0.7 and 0.8.
        EngineHost.Step(0.5f);
        Assert.InRange(gui.color.a, 0.7f, 0.8f);
        EngineHost.Run(1.4f);
        // By 1.9 s the first icon is hidden at the destination (5, 0, 0).
        Assert.Equal((false, new Vector3(5f, 0f, 0f)), (On(icons[0]), icons[0].transform.position));
        pool.CallNextIcon();
        // With two icons the index wraps back to 0 and the second icon shows and sparks.
        Assert.Equal((0, 1, true), (pool.index, sparks[1].playCount, On(icons[1])));
        Assert.True(gift.GetBool("GiftOpen") && box.GetBool("Open") && daily.activeSelf && pain);
        // At 1.9 s the gift and box are open and the daily panel and fade remain; past 2 s both
        // are gone.
        EngineHost.Run(0.2f);
        Assert.False(daily.activeSelf || pain);
        AssertNoScriptErrors();
    }
}
