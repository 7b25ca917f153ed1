/*
 * Scene tests that build small object graphs through EngineHost, feed simulated input and time,
 * then assert on the components under test. The carousel helpers share the page, weapons and
 * weaponName fields, so LoadCarousel must run before Swipe or AssertLayout. The character tests
 * share animator, character and limbs set by LoadCharacter, and move the animator state by hand
 * with SetCurrentState in place of real animation transitions. The scene tests register named
 * scenes first, and their build order is the order of registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CarouselControllerSceneTests : EngineTest
{
    // ---- weapon upgrade carousel ----

    static readonly Vector3 Spacing = new Vector3(0.6f, 0f, 0.8f); // one slot is one unit away
    /// <summary>
    /// AssertLayout compares these by reference with Assert.Same, so the selected model must carry
    /// exactly this diffuse instance and every other shown model this transparent one.
    /// </summary>
    readonly Material diffuse = new Material(Shader.Find("Diffuse")), transparent = new Material(Shader.Find("Transparent"));
    /// <summary>
    /// These three are assigned inside the scene builder, so they are null until LoadCarousel has
    /// loaded the scene.
    /// </summary>
    WeaponWorldSpacePage page;
    UIWeapon[] weapons;
    Text weaponName;

    /// <summary>
    /// Registers a builder for the "Upgrade" scene, loads it and steps one frame; each test asserts
    /// the layout and weapon name right after this single step, so they must be in place by then.
    /// </summary>
    void LoadCarousel(int selected)
    {
        EngineHost.AddScene("Upgrade", () =>
        {
            weaponName = new GameObject("WeaponName").AddComponent<Text>();
            // The tests read the selected weapon's name from this Text through the upgrade
            // screen's m_WeaponName.
            new GameObject("UpgradeScreen").AddComponent<UIWeaponUpgradeScreen>().m_WeaponName = weaponName;
            GameObject carousel = new GameObject("Carousel");
            page = carousel.AddComponent<WeaponWorldSpacePage>();
            weapons = new UIWeapon[4];
            for (int i = 0; i < weapons.Length; i++)
            {
                GameObject model = new GameObject("W" + i);
                model.transform.SetParent(carousel.transform, false);
                // Every model starts transparent, so a diffuse material on the selected one can
                // only come from the page.
                model.AddComponent<MeshRenderer>().material = transparent;
                weapons[i] = model.AddComponent<UIWeapon>();
            }
            // SetFieldValue writes the page's fields by name, so each string must match a field of
            // WeaponWorldSpacePage exactly.
            ComponentProxy.SetFieldValue(page, "selectedWeaponIndex", selected);
            // The swipe test depends on this value: 0.2 + 0.2 = 0.4 s is still mid-slide, and the
            // extra 0.1 s reaches 0.5 s and ends it.
            ComponentProxy.SetFieldValue(page, "scrollTime", 0.5f);
            ComponentProxy.SetFieldValue(page, "spacing", Spacing);
            ComponentProxy.SetFieldValue(page, "diffuse", diffuse);
            ComponentProxy.SetFieldValue(page, "transparent", transparent);
            ComponentProxy.SetFieldValue(page, "swipe", carousel.AddComponent<UISwipe>());
            // Array order is the carousel order, so index i is the model named "W" + i.
            ComponentProxy.SetFieldValue(page, "weapon", weapons);
        });
        SceneManager.LoadScene("Upgrade");
        EngineHost.Step();
    }

    /// <summary>
    /// Presses at (400, 300) and releases dx pixels to the side with a 10 pixel vertical drift,
    /// each on its own frame so the press and the release are seen separately; a negative dx is a
    /// left swipe.
    /// </summary>
    static void Swipe(float dx)
    {
        Input.mousePosition = new Vector3(400f, 300f, 0f);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.mousePosition = new Vector3(400f + dx, 310f, 0f);
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Checks the index, then every model: only slots -1, 0 and 1 may be active. For selected = 2,
    /// W0 (slot -2) is hidden, W1 sits at (-0.6, 0, -0.8), W2 at the origin with diffuse, and W3 at
    /// (0.6, 0, -0.8).
    /// </summary>
    void AssertLayout(int selected)
    {
        Assert.Equal(selected, page.SelectedWeaponIndex);
        for (int i = 0; i < weapons.Length; i++)
        {
            int slot = i - selected;
            Assert.Equal(Mathf.Abs(slot) <= 1, weapons[i].gameObject.activeSelf);
            if (Mathf.Abs(slot) > 1) continue;
            // The selected model sits at the local origin and both neighbours are pushed back by
            // -Spacing.z.
            Vector3 expected = slot == 0 ? Vector3.zero : new Vector3(slot * Spacing.x, 0f, -Spacing.z);
            Assert.True(Vector3.Distance(expected, weapons[i].localPosition) < 1e-4f, "W" + i + " at " + weapons[i].localPosition);
            Assert.Same(slot == 0 ? diffuse : transparent, weapons[i].GetComponent<Renderer>().sharedMaterial);
        }
    }

    /// <summary>
    /// Both start indexes have a neighbour on the swiped side, so each swipe has somewhere to go.
    /// </summary>
    [Theory]
    [InlineData(1, -200f, 2)] // swipe left: the next weapon
    [InlineData(2, 200f, 1)]  // swipe right: the previous weapon
    public void ASwipeSlidesOneSlotOverScrollTimeThenSelectsOnce(int start, float dx, int expected)
    {
        LoadCarousel(start);
        AssertLayout(start);
        Assert.Equal("W" + start, weaponName.text);
        var told = new List<UIWeapon>();
        page.onWeaponSelected += w => told.Add(w);

        // The counter-swipe lands 0.2 s into the 0.5 s slide; after 0.4 s the index is unchanged
        // and no event has fired, and the last 0.1 s finishes the move.
        Swipe(dx);
        EngineHost.Run(0.2f);
        Swipe(-dx); // during the slide: ignored
        EngineHost.Run(0.2f);
        Assert.Equal(start, page.SelectedWeaponIndex);
        Assert.Empty(told);
        EngineHost.Run(0.1f);

        AssertLayout(expected);
        // Exactly one selection event, carrying the newly centred weapon, despite the ignored
        // second swipe.
        Assert.Equal(new[] { weapons[expected] }, told);
        Assert.Equal("W" + expected, weaponName.text);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Swipes past either end change nothing, while MoveRight and MoveLeft take effect with no time
    /// passing.
    /// </summary>
    [Fact]
    public void SwipesAtTheEndsAreIgnoredAndMovesJumpWithoutSliding()
    {
        LoadCarousel(0);
        var told = new List<UIWeapon>();
        page.onWeaponSelected += w => told.Add(w);

        Swipe(200f);
        EngineHost.Run(1f);
        AssertLayout(0);
        Assert.Empty(told);

        page.MoveRight();
        AssertLayout(1);
        // Calls at 107, 109 and 110 reach index 3; the one at 111 stays on 3 but still raises an
        // event, which is why weapons[3] appears twice in the expected list.
        page.MoveRight();
        page.MoveRight();
        page.MoveRight();
        AssertLayout(3);
        Swipe(-200f);
        EngineHost.Run(1f);
        AssertLayout(3);
        page.MoveLeft();
        AssertLayout(2);
        Assert.Equal(new[] { weapons[1], weapons[2], weapons[3], weapons[3], weapons[2] }, told);
        Assert.Equal("W2", weaponName.text);
        AssertNoScriptErrors();
    }
    // ---- character controller ----

    Animator animator;
    /// <summary>
    /// Set by LoadCharacter; limbs[i] is the limb whose Type is (eAttackLimb)i.
    /// </summary>
    Transform character;
    AttackLimb[] limbs;

    /// <summary>
    /// Builds a tagged main camera, a player with four collider limbs and an Animator on a child
    /// body that starts in Idle, adds the controller last and steps one frame.
    /// </summary>
    void LoadCharacter()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(30f, 90f, 0f); // looks down along +x
        GameObject player = new GameObject("Player");
        character = player.transform;
        limbs = new AttackLimb[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject limb = new GameObject(((eAttackLimb)i).ToString());
            limb.transform.SetParent(character, false);
            limb.AddComponent<BoxCollider>();
            limbs[i] = limb.AddComponent<AttackLimb>();
            limbs[i].Type = (eAttackLimb)i;
        }
        GameObject body = new GameObject("Body");
        body.transform.SetParent(character, false);
        animator = body.AddComponent<Animator>();
        animator.SetCurrentState("Idle");
        player.AddComponent<PlayerCharacterController>();
        EngineHost.Step();
    }

    /// <summary>
    /// Forward input for one second in Locomotion: VelocityZ approaches 1 without reaching past it,
    /// Speed mirrors it and RawSpeed is the raw 1. Reversing input raises ChangeDir and holds the
    /// facing until the animator is in ChangeDirRun, after which one frame clears the flag.
    /// </summary>
    [Fact]
    public void MovementSetsTheAnimatorAndTurnsTowardTheCameraRelativeDirection()
    {
        LoadCharacter();
        Input.SetAxisRaw("Vertical", 1f); // away from the camera: +x
        animator.SetCurrentState("Locomotion");
        EngineHost.Run(1f);

        Assert.Equal(0f, animator.GetFloat("VelocityX"));
        Assert.InRange(animator.GetFloat("VelocityZ"), 0.99f, 1f);
        Assert.Equal(animator.GetFloat("VelocityZ"), animator.GetFloat("Speed"));
        Assert.Equal(1f, animator.GetFloat("RawSpeed"));
        Assert.True(Vector3.Dot(character.forward, Vector3.right) > 0.999f, "forward " + character.forward);
        Assert.False(animator.GetBool("ChangeDir"));

        Input.SetAxisRaw("Vertical", -1f); // reversal
        EngineHost.Run(0.2f);
        Assert.True(animator.GetBool("ChangeDir"));
        Assert.True(Vector3.Dot(character.forward, Vector3.right) > 0.999f, "held while the turn plays");
        animator.SetCurrentState("ChangeDirRun");
        EngineHost.Step();
        Assert.False(animator.GetBool("ChangeDir"));
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Each seed fixes Random so the attack type is known; the data pair punch types 1 and 3 with
    /// the left and right hand and kick types 0 and 3 with the left and right foot. Only the used
    /// limb and its collider are on, and entering the state then going back to Idle clears the bool
    /// and disables both.
    /// </summary>
    [Theory]
    [InlineData("Fire1", "Punch", 3, 1, eAttackLimb.Hand_L)] // punch type 1: left hand
    [InlineData("Fire1", "Punch", 2, 3, eAttackLimb.Hand_R)]
    [InlineData("Fire2", "Kick", 1, 0, eAttackLimb.Foot_L)]  // kick type 0: left foot
    [InlineData("Fire2", "Kick", 2, 3, eAttackLimb.Foot_R)]
    public void AnIdleAttackEnablesTheMatchingLimbUntilItsStateIsLeft(string button, string state, int seed, int type, eAttackLimb used)
    {
        LoadCharacter();
        Random.InitState(seed);
        // Held for one frame and then released, so a single attack is triggered.
        Input.SetButton(button, true);
        EngineHost.Step();
        Input.SetButton(button, false);

        Assert.Equal(type, animator.GetFloat(state + "Type"));
        Assert.True(animator.GetBool(state));
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i == (int)used, limbs[i].enabled);
            Assert.Equal(i == (int)used, limbs[i].GetComponent<BoxCollider>().enabled);
        }

        animator.SetCurrentState(state);
        EngineHost.Step();
        animator.SetCurrentState("Idle");
        EngineHost.Step();
        Assert.False(animator.GetBool(state));
        Assert.False(limbs[(int)used].enabled);
        Assert.False(limbs[(int)used].GetComponent<BoxCollider>().enabled);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// At 4.9 s of Idle the flag is still off and by 5.1 s it is on; passing through Restless and
    /// back to Idle clears it.
    /// </summary>
    [Fact]
    public void FiveSecondsOfIdleMakeTheCharacterRestless()
    {
        LoadCharacter();
        EngineHost.Run(4.9f);
        Assert.False(animator.GetBool("IsRestless"));
        EngineHost.Run(0.2f);
        Assert.True(animator.GetBool("IsRestless"));
        animator.SetCurrentState("Restless");
        EngineHost.Step();
        animator.SetCurrentState("Idle");
        EngineHost.Step();
        Assert.False(animator.GetBool("IsRestless"));
        AssertNoScriptErrors();
    }
    // ---- scene helpers ----

    static void AddScenes(params string[] names)
    {
        // Each scene builds one root named after it, which tests find with GameObject.Find to tell
        // which scenes are loaded.
        foreach (string name in names)
        {
            EngineHost.AddScene(name, () => new GameObject(name + "Root"));
        }
    }

    /// <summary>
    /// Build order is Menu 0, Level3 1, Tutorial 2, Level12 3. Loading index 1 gives Level3, whose
    /// LevelIndex 3 comes from the name and whose MenuIndex is -1. The async load finishes after
    /// one step and replaces Level12, whose root is gone afterward.
    /// </summary>
    [Fact]
    public void SceneManagementReadsTheActiveSceneAndLoads()
    {
        AddScenes("Menu", "Level3", "Tutorial", "Level12");
        SceneManagement.Load("Menu");
        Assert.Equal(new object[] { 0, "Menu", false, -1, false, 0, 4, 4 }, new object[] { SceneManagement.Index, SceneManagement.Name,
            SceneManagement.IsLevel, SceneManagement.LevelIndex, SceneManagement.IsTutorial, SceneManagement.MenuIndex,
            SceneManagement.Count, SceneManagement.SceneCountInBuildSettings });

        SceneManagement.Load(1);
        Assert.Equal(new object[] { 1, true, 3, -1 }, new object[] { SceneManagement.Index, SceneManagement.IsLevel, SceneManagement.LevelIndex, SceneManagement.MenuIndex });
        SceneManagement.Load("Level12", LoadSceneMode.Single);
        Assert.Equal(1, SceneManagement.LevelIndex); // one digit only

        AsyncOperation load = SceneManagement.LoadAsync("Tutorial");
        Assert.False(SceneManagement.IsTutorial);
        EngineHost.Step();
        Assert.True(load.isDone);
        Assert.True(SceneManagement.IsTutorial);
        Assert.False(SceneManagement.IsLevel);
        Assert.Null(GameObject.Find("Level12Root"));
        AssertNoScriptErrors();
    }

    /// <summary>
    /// After one frame, UIPointSystem is loaded next to Level1, both roots exist and the active
    /// scene stays Level1.
    /// </summary>
    [Fact]
    public void LoadLevelAdditiveLoadsThePointSystemOnTopOfTheLevel()
    {
        EngineHost.AddScene("Level1", () => new GameObject("Level1Root").AddComponent<LoadLevelAdditive>());
        AddScenes("UIPointSystem");
        SceneManager.LoadScene("Level1");
        EngineHost.Step();

        Assert.True(SceneManager.GetSceneByName("UIPointSystem").isLoaded);
        Assert.NotNull(GameObject.Find("UIPointSystemRoot"));
        Assert.NotNull(GameObject.Find("Level1Root"));
        Assert.Equal("Level1", SceneManagement.Name);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// With time stopped, holding the button for 0.1 s loads Level1 once and restores timeScale to
    /// 1; only a release and a new press move on to Level2, the next index in build order.
    /// </summary>
    [Fact]
    public void LoadLevelOnClickLoadsTheNextSceneInBuildOrderOncePerClick()
    {
        foreach (string name in new[] { "Menu", "Level1" })
            EngineHost.AddScene(name, () =>
            {
                GameObject button = new GameObject("Button");
                button.AddComponent<SceneLoader>();
                button.AddComponent<LoadLevelOnClick>();
            });
        AddScenes("Level2");
        SceneManager.LoadScene("Menu");
        EngineHost.Step();
        Time.timeScale = 0f;

        Input.SetMouseButton(0, true);
        EngineHost.Run(0.1f);
        Assert.Equal("Level1", SceneManagement.Name);
        Assert.Equal(1f, Time.timeScale);
        Input.SetMouseButton(0, false);
        EngineHost.Step();
        Input.SetMouseButton(0, true);
        EngineHost.Run(0.1f);
        Assert.Equal("Level2", SceneManagement.Name);
        AssertNoScriptErrors();
    }
}
