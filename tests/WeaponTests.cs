/*
 * Drives the player's weapon through the level scene. Level loads LevelScene with a fixed random
 * seed and caches the Weapon and the Stats enemy. Tests then adjust fields before the first frame,
 * and most of them wait out the 1.2 s lock on firing. Press holds and releases buttons through the
 * Input stub. Box places colliders on chosen layers at height 0.9, and Prefab makes 2 kg rigidbody
 * templates for arrows, rockets and dummies. Assertions read ammo, hit points, flags and spawned
 * objects against the rifle's 30/150 rounds, 25 damage and 0.1 s interval.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The weapon tests, each on the level of example/LevelScene.cs (rifle: 30/150, 25 damage, one shot a 0.1 s).</summary>
public class WeaponTests : EngineTest
{
    /// <summary>
    /// Filled by Level; later tests add their own Stats objects after this lookup, so enemy stays
    /// the level's enemy.
    /// </summary>
    Weapon gun;
    Stats enemy;

    // The weapon and scene may be changed before the first frame runs Start.
    void Level()
    {
        // A fixed seed makes random draws in the level repeat from run to run, so counts and
        // positions can be asserted exactly.
        Random.InitState(1);
        LevelScene.Load();
        gun = Object.FindObjectOfType<Weapon>();
        enemy = Object.FindObjectOfType<Stats>();
    }

    static GameObject Box(string name, int layer, float z)
    {
        // The weapon's bulletMask is checked against this layer to decide whether a shot can hit
        // the box.
        GameObject go = new GameObject(name) { layer = layer };
        // Every caller passes z = 3, so the boxes stand 3 m out at height 0.9.
        go.transform.position = new Vector3(0f, 0.9f, z);
        go.AddComponent<BoxCollider>();
        return go;
    }

    static void Press(string button, float hold = 0.02f)
    {
        Input.SetButton(button, true);
        // hold defaults to a single 0.02 s frame; the 0.2 s after release lets the effects of the
        // press settle before the test asserts.
        EngineHost.Run(hold);
        Input.SetButton(button, false);
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void HoldingFireShootsOncePerIntervalAndKillsTheEnemy()
    {
        Level();
        EngineHost.Run(1.5f); // lastReload refuses fire for reloadLastTime (1.2 s) from time 0

        Input.SetButton("Fire1", true);
        EngineHost.Run(1f);
        Input.SetButton("Fire1", false);
        EngineHost.Step();
        // Held for 1 s at one shot a 0.1 s gives 10 shots, leaving 20 rounds and 400 - 10 × 25 =
        // 150 hit points.
        Assert.Equal(20, gun.bulletsLeft);
        Assert.Equal("AMMO: 20/150", UIInformationManager.Instance.m_AmmoText.text);
        Assert.Equal(150f, enemy.hitPoints);

        Press("Fire1", 1f);
        // Ten more shots take the enemy below zero, so it is marked dead and its Enemy script is
        // disabled.
        Assert.True(enemy.dead);
        Assert.False(enemy.GetComponent<Enemy>().enabled);
        EngineHost.Run(5f);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the enemy
        // was destroyed within the 5 s.
        Assert.True(enemy == null);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShotsDamageWhatTheyHitByLayer()
    {
        Level();
        // These are the layers the boxes below use; semiAuto makes each Press fire a single shot.
        gun.bulletMask = (1 << 9) | (1 << 13) | (1 << 29) | (1 << 30);
        gun.semiAuto = true;
        gun.canDoHeadShot = true;
        EngineHost.Run(1.5f);

        CharacterDamage npc = Box("Npc", 13, 3f).AddComponent<CharacterDamage>();
        // 25 hit points fall to one 25-damage shot.
        npc.hitPoints = 25f;
        Press("Fire1");
        Assert.True(npc.dead);
        // Deactivated so that the next boxes at the same spot are hit instead.
        npc.gameObject.SetActive(false);

        Stats body = new GameObject("Body").AddComponent<Stats>();
        body.hitPoints = 400f;
        GameObject head = Box("Head", 29, 3f);
        // Parenting makes a hit on the head box count against the body's 400 hit points.
        head.transform.SetParent(body.transform, true);
        head.AddComponent<HeadShot>();
        // One step lets the new components start before firing.
        EngineHost.Step();
        Press("Fire1");
        // A headshot takes 300, twelve times the base 25.
        Assert.Equal(100f, body.hitPoints);
        gun.canDoHeadShot = false;
        Press("Fire1");
        // With canDoHeadShot off, the same hit deals the plain 25.
        Assert.Equal(75f, body.hitPoints);
        head.SetActive(false);

        BreakableObject crate = Box("Crate", 30, 3f).AddComponent<BreakableObject>();
        crate.hitPoints = 25f;
        Press("Fire1");
        Assert.True(crate.broken);
        // The broken crate's collider is off, so later shots pass that spot.
        Assert.False(crate.GetComponent<Collider>().enabled);

        ExplosiveObject barrel = Box("Barrel", 30, 3f).AddComponent<ExplosiveObject>();
        barrel.hitPoints = 25f;
        Press("Fire1");
        Assert.True(body.dead); // caught in the blast 3.1 m away
        MineExplosion mine = Box("Mine", 30, 3f).AddComponent<MineExplosion>();
        Press("Fire1");
        // By now both the barrel from the previous shot and the mine are destroyed.
        Assert.True(barrel == null && mine == null);

        GameObject tree = new GameObject("Tree");
        GameObject apple = Box("Apple", 9, 3f);
        apple.transform.SetParent(tree.transform, true);
        apple.AddComponent<AppleFall>();
        Press("Fire1");
        // A shot apple leaves its tree and starts falling under gravity.
        Assert.Null(apple.transform.parent);
        Assert.True(apple.GetComponent<Rigidbody>().useGravity);
        // The level's enemy took none of these shots.
        Assert.Equal(400f, enemy.hitPoints);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ReloadRefillsTheClipAfterReloadTime()
    {
        Level();
        EngineHost.Run(2.5f);
        Ironsights iron = Object.FindObjectOfType<Ironsights>();

        gun.bulletsLeft = 10;
        Press("Reload");
        Assert.True(iron.reloading);
        // Reloading starts at once, but the clip refills only at the end.
        Assert.Equal(10, gun.bulletsLeft);
        EngineHost.Run(1.6f);
        Assert.Equal(30, gun.bulletsLeft);
        // 20 rounds moved out of the 150 reserve.
        Assert.Equal(130, gun.ammo);
        Assert.False(iron.reloading);

        // An empty clip with reserve left reloads by itself.
        gun.bulletsLeft = 0;
        // 1.9 s covers that reload, taking another 30 rounds: the reserve goes from 130 to 100.
        EngineHost.Run(1.9f);
        Assert.Equal(30, gun.bulletsLeft);
        Assert.Equal(100, gun.ammo);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShellByShellReloadLoadsTheFirstShellAtOnceThenOneBatchPerReloadTime()
    {
        Level();
        EngineHost.Run(2.5f);
        gun.bulletsToReload = 2;
        gun.bulletsLeft = 25;

        Input.SetButton("Reload", true);
        EngineHost.Step();
        Input.SetButton("Reload", false);
        // Reloading in batches of two, the first batch loads on the same frame: 25 becomes 27.
        Assert.Equal(27, gun.bulletsLeft);
        EngineHost.Run(1.8f);
        Assert.Equal(29, gun.bulletsLeft);
        EngineHost.Run(1.8f);
        // The last batch is capped at the one missing round, so 5 rounds in all left the reserve.
        Assert.Equal(30, gun.bulletsLeft);
        Assert.Equal(145, gun.ammo);
        EngineHost.Run(2f);
        Assert.False(Object.FindObjectOfType<Ironsights>().reloading);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SprintingCancelsAReloadAndRefillsOnlyPastHalfTime()
    {
        Level();
        EngineHost.Run(2.5f);
        Ironsights iron = Object.FindObjectOfType<Ironsights>();
        gun.bulletsLeft = 0;
        EngineHost.Run(0.5f);
        // An empty clip starts its reload within half a second.
        Assert.True(iron.reloading);

        Input.SetAxisRaw("Vertical", 1f);
        // Sprint is held together with forward input on the Vertical axis.
        Input.SetButton("Sprint", true);
        EngineHost.Run(2f);
        Assert.False(iron.reloading);
        // Cancelled before half time, so no rounds were loaded.
        Assert.Equal(0, gun.bulletsLeft);

        Input.SetButton("Sprint", false);
        EngineHost.Run(1.2f);
        // With Sprint released the reload restarts, and 1.2 s later it is past half time.
        Assert.True(iron.reloading);
        Input.SetButton("Sprint", true);
        EngineHost.Run(0.04f);
        Assert.False(iron.reloading);
        // Cancelling past half time still fills the clip, taking 30 from the reserve of 150.
        Assert.Equal(30, gun.bulletsLeft);
        Assert.Equal(120, gun.ammo);

        // A reload started by the button is cancelled the same way.
        Input.SetButton("Sprint", false);
        EngineHost.Run(0.5f);
        gun.bulletsLeft = 19;
        Press("Reload", 0.1f);
        Assert.True(iron.reloading);
        Input.SetButton("Sprint", true);
        EngineHost.Run(2f);
        Assert.False(iron.reloading);
        Assert.Equal(19, gun.bulletsLeft);
        // A button reload cancelled early leaves both clip and reserve as they were.
        Assert.Equal(120, gun.ammo);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Each pair in steps is the mode expected after one Fire Mode press, then the rounds one 1 s
    /// hold of Fire1 spends: 10 on auto, 3 in a burst, 1 on semi. Starting from semi, the button
    /// goes to auto, to burst only when burstAndAuto is set, then back to semi.
    /// </summary>
    [Theory]
    [InlineData(false, "auto:10 semi:1")]
    [InlineData(true, "auto:10 burst:3 semi:1")]
    public void TheFireModeButtonStepsThroughTheModesAndEachFiresItsShotsPerPress(bool burstAndAuto, string steps)
    {
        Level();
        gun.fireModeSelectable = true;
        gun.burstAndAuto = burstAndAuto;
        gun.semiAuto = true;
        EngineHost.Run(1.5f);

        foreach (string step in steps.Split(' '))
        {
            Press("Fire Mode");
            // The mode name is derived from the flags: semiAuto first, then burstFire, else auto.
            Assert.Equal(step.Split(':')[0], gun.semiAuto ? "semi" : gun.burstFire ? "burst" : "auto");
            int before = gun.bulletsLeft;
            Press("Fire1", 1f);
            Assert.Equal(int.Parse(step.Split(':')[1]), before - gun.bulletsLeft);
        }
        AssertNoScriptErrors();
    }

    /// <summary>
    /// The 2 kg mass enters the launch speeds asserted below.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Rigidbody>().mass = 2f;
        return prefab;
    }

    [Fact]
    public void TheBowChargesWhileHeldAndReleasingShootsAnArrowThatDamagesWhatItHits()
    {
        Level();
        gun.id = WeaponID.Bow;
        gun.semiAuto = true;
        // With an empty bulletMask no hitscan shot lands, so the enemy's loss below comes from the
        // arrow.
        gun.bulletMask = 0;
        gun.projectileObj = Prefab("Arrow").AddComponent<ArrowController>().gameObject;
        gun.projectilePointOfOrigin = LevelScene.NewChild("Origin", gun.gameObject);
        EngineHost.Run(1.5f);

        Press("Fire1", 1.2f);
        // Power builds while Fire1 is held; releasing after 1.2 s fires one arrow at 1.18 power.
        Assert.Equal(1.18f, gun.arrowPower, 3);
        GameObject arrow = GameObject.Find("Arrow(Clone)");
        // Launched with the charged power over the arrow's mass of 2.
        Assert.Equal(0.59f, arrow.GetComponent<Rigidbody>().velocity.magnitude, 3);
        // The arrow uses one round from the clip.
        Assert.Equal(29, gun.bulletsLeft);

        arrow.SendMessage("OnCollisionEnter", new Collision(enemy.GetComponent<Collider>()));
        // Sending the collision by hand gives the enemy one 25-damage hit, from 400 to 375.
        Assert.Equal(375f, enemy.hitPoints);

        Press("Fire1", 4f);
        // A 4 s hold stops at the cap of 3.
        Assert.Equal(3f, gun.arrowPower);
        AssertNoScriptErrors();
    }

    [Fact]
    public void OutOfAmmoClicksShowsTheEarnAmmoButtonAndTheRewardRefillsAndHidesIt()
    {
        Level();
        gun.noammoSnd = new AudioClip();
        EngineHost.Run(1.5f);
        GameObject button = Object.FindObjectOfType<UIManager>().m_EarnAmmoButton.gameObject;
        // The second AudioSource on PlayerWeapons is the one the empty click plays through.
        AudioSource click = Object.FindObjectOfType<PlayerWeapons>().GetComponents<AudioSource>()[1];
        Assert.False(button.activeSelf);

        gun.bulletsLeft = 0;
        gun.ammo = 0;
        Press("Fire1", 0.5f);
        Press("Fire1", 0.5f);
        // With clip and reserve empty, each press plays noammoSnd once and fires nothing.
        Assert.Equal(2, click.oneShotCount);
        Assert.Same(gun.noammoSnd, click.lastPlayed);
        Assert.Equal(400f, enemy.hitPoints);
        // The earn-ammo button appears once the weapon is dry.
        Assert.True(button.activeSelf);

        button.GetComponent<EarnAmmoScript>().RewardAmmo();
        EngineHost.Step();
        // The reward adds 90 rounds and hides the button.
        Assert.Equal(90, gun.ammo);
        Assert.False(button.activeSelf);

        gun.ammo = 0;
        // Setting IAPAmmo alone refills the emptied reserve to 90 on the next frame and keeps the
        // button hidden.
        Object.FindObjectOfType<LaunchController>().IAPAmmo = true;
        EngineHost.Step();
        Assert.Equal(90, gun.ammo);
        Assert.False(button.activeSelf);
        AssertNoScriptErrors();
    }

    static WeaponUpgrade Upgrade(WeaponUpgrade.ID id, Weapon.Values values)
    {
        return new WeaponUpgrade { id = id, values = values };
    }

    [Fact]
    public void StartAddsTheUpgradesOfFittedAttachmentsAndAScopeTakesItsOwnFov()
    {
        Level();
        WeaponAttachmentManager manager = gun.gameObject.AddComponent<WeaponAttachmentManager>();
        WeaponUpgrade.ID[] ids = { WeaponUpgrade.ID.Upgrade1, WeaponUpgrade.ID.Upgrade2, WeaponUpgrade.ID.Upgrade3 };
        foreach (WeaponUpgrade.ID id in ids)
        {
            // Each attachment's object is named after its id; only Upgrade1 is a scope.
            WeaponAttachment part = LevelScene.NewChild(id.ToString(), gun.gameObject).AddComponent<WeaponAttachment>();
            part.upgrade = id;
            part.type = id == WeaponUpgrade.ID.Upgrade1 ? WeaponAttachType.Scope : WeaponAttachType.None;
        }
        // These keys mark Upgrade1 and Upgrade2 as fitted; Upgrade3 has no key, and "None" holds
        // 20 stored rounds.
        PlayerPrefs.SetInt("None_Upgrade1", 1);
        PlayerPrefs.SetInt("None_Upgrade2", 1);
        PlayerPrefs.SetInt("None", 20);
        WeaponStats stats = ScriptableObject.CreateInstance<WeaponStats>();
        ComponentProxy.SetFieldValue(stats, "upgrade", new[] {
            Upgrade(ids[0], new Weapon.Values(5, 0.02f, 10f, 30f)),
            Upgrade(ids[1], new Weapon.Values(10, 0.01f, 20f, 90f)),
            Upgrade(ids[2], new Weapon.Values(100, 0.05f, 100f, 10f)) });
        // stats and attachmentManager are private, so they are set by reflection before Start runs
        // on the next step.
        ComponentProxy.SetFieldValue(gun, "stats", stats);
        ComponentProxy.SetFieldValue(gun, "attachmentManager", manager);
        EngineHost.Step();

        // Only fitted upgrades count: damage is 25 + 5 + 10 = 40, and Upgrade3's 100 is left out.
        Assert.Equal(40, gun.damage);
        Assert.Equal(0.07f, gun.fireRate, 4);
        Assert.Equal(130f, gun.range);
        // The scope's own fov of 30 is taken rather than a sum.
        Assert.Equal(30f, gun.fov);
        // The unfitted attachment is no longer found among active objects.
        Assert.False(GameObject.Find("Upgrade3"));
        // The 20 stored rounds join the 150 reserve to make 170, and the key is reset to 0.
        Assert.Equal(170, gun.ammo);
        Assert.Equal(0, PlayerPrefs.GetInt("None"));

        Weapon.Values a = new Weapon.Values(10, 0.5f, 50f, 40f), b = new Weapon.Values(5, 0.25f, 10f, 70f);
        // Subtracting a Values undoes adding it, field by field.
        Assert.Equal(a, a + b - b);

        gun.name = "PlasmaBow";
        // SetID reads the weapon's name, so PlasmaBow maps to WeaponID.PlasmaBow.
        gun.SendMessage("SetID");
        Assert.Equal(WeaponID.PlasmaBow, gun.id);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheBowPreviewLaunchesDummiesLaysDotsMarksEnemiesAndHidesWhenOff()
    {
        Level();
        // An icon under UI, which must show again when the preview is switched off.
        GameObject icon = LevelScene.NewChild("crosshairs_icon", GameObject.Find("UI"));
        gun.id = WeaponID.Bow;
        gun.arrowMaxPower = 20f;
        gun.usePathTrajectoryRender = true;
        gun.projectileObj = Prefab("Arrow");
        gun.projectilePointOfOrigin = LevelScene.NewChild("Origin", gun.gameObject);
        // The origin sits 0.5 m ahead, so the z assertion below sees 2.5 m of travel.
        gun.projectilePointOfOrigin.transform.localPosition = new Vector3(0f, 0f, 0.5f);
        WeaponTrajectory preview = gun.gameObject.AddComponent<WeaponTrajectory>();
        ComponentProxy.SetFieldValue(preview, "dotMesh", new GameObject("Dot"));
        ComponentProxy.SetFieldValue(preview, "crosshair", new GameObject("Marker"));
        ComponentProxy.SetFieldValue(preview, "isUsingDots", true);
        ComponentProxy.SetFieldValue(preview, "numberOfDots", 5);
        // Private settings: five dots, and a new dummy every 0.5 s.
        ComponentProxy.SetFieldValue(preview, "timeBetweenDummies", 0.5f);

        EngineHost.Run(0.9f);
        Assert.Empty(Object.FindObjectsOfType<TrajectoryDot>());
        // No dummy by 0.9 s and some by 1.1 s: the first launch comes near 1 s.
        EngineHost.Run(0.2f);
        var dummies = new HashSet<TrajectoryDot>(Object.FindObjectsOfType<TrajectoryDot>());
        int alive = dummies.Count;
        // Over 100 frames (2 s), at one dummy per 0.5 s, four new TrajectoryDot objects appear;
        // the set keeps each dummy it has seen, even after that dummy is removed.
        for (int frame = 0; frame < 100; frame++)
        {
            EngineHost.Step();
            dummies.UnionWith(Object.FindObjectsOfType<TrajectoryDot>());
        }
        Assert.Equal(4, dummies.Count - alive);

        // Launched at 10 m/s; gravity and the upward negativeGravity / mass pull it down at 8.31.
        GameObject last = GameObject.Find("dot4");
        Assert.Equal(0.9f - 8.31f * 0.25f * 0.25f / 2f, last.transform.position.y, 3);
        // 10 m/s, which is arrowMaxPower 20 over the 2 kg arrow, times 0.25 s is 2.5 m past the
        // origin's z of 0.5.
        Assert.Equal(3f, last.transform.position.z, 3);

        // Without dots a dummy prefab is flicked each time, and each is gone a second after launch.
        GameObject flicked = Prefab("Dummy");
        flicked.AddComponent<BoxCollider>(); flicked.AddComponent<ConstantForce>();
        ComponentProxy.SetFieldValue(preview, "dummyObject", flicked);
        ComponentProxy.SetFieldValue(preview, "isUsingDots", false);
        EngineHost.Run(3f);
        // One launch every 0.5 s, each dummy living 1 s, leaves one or two alive at any moment.
        Assert.InRange(Object.FindObjectsOfType<Rigidbody>().Count(b => b.name == "Dummy(Clone)"), 1, 2);
        ComponentProxy.SetFieldValue(preview, "isUsingDots", true);

        icon.SetActive(false);
        gun.usePathTrajectoryRender = false;
        EngineHost.Run(1f);
        // Switching usePathTrajectoryRender off disables the preview, removes its dots and
        // reactivates the icon hidden just before.
        Assert.False(preview.enabled);
        Assert.False(GameObject.Find("dot4"));
        Assert.True(icon.activeSelf);

        gun.usePathTrajectoryRender = true;
        EngineHost.Run(1.1f);
        Assert.True(GameObject.Find("dot4"));
        enemy.tag = "Enemy";
        gun.SendMessage("OnCollisionEnter", new Collision(enemy.GetComponent<Collider>()));
        // A collision with an Enemy-tagged collider spawns a copy of the crosshair marker.
        Assert.True(GameObject.Find("Marker(Clone)"));
        EngineHost.Run(1.1f);
        Assert.Empty(Object.FindObjectsOfType<TrajectoryDot>());
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheRocketLauncherFiresAlongTheCameraAndARocketDetonatesWhereItHits()
    {
        Level();
        GameObject rocket = Prefab("Rocket");
        // Detonator and scorch are the templates cloned where the rocket hits.
        rocket.AddComponent<Rocket>().detonator = new GameObject("Detonator");
        rocket.GetComponent<Rocket>().scorchMark = new GameObject("Scorch");
        // As a child of the main camera, the launcher fires along the camera's forward axis.
        RocketLauncher launcher = LevelScene.NewChild("Launcher", Camera.main.gameObject).AddComponent<RocketLauncher>();
        launcher.rocketPrefab = rocket;
        launcher.positionr = LevelScene.NewChild("Muzzle", launcher.gameObject).transform;
        launcher.fire = launcher.gameObject.AddComponent<Animation>();
        launcher.fire.AddClip(new AnimationClip(), "rocketLaunchAnim");
        launcher.launchsound = new AudioClip();
        launcher.ammoText = launcher.gameObject.AddComponent<Text>();
        // A power of 1000 on a 2 kg rocket, shots at least 0.5 s apart, and two rockets of ammo.
        launcher.rocketLaunchPower = 1000;
        launcher.shotDelayTime = 0.5f;
        launcher.rocketAmmo = 2;
        EngineHost.Step();

        launcher.Fire();
        // The second Fire comes inside the 0.5 s delay and is refused, hence one rocket, one sound
        // and an ammo text of 1.
        launcher.Fire();
        GameObject shot = GameObject.Find("Rocket(Clone)");
        Assert.Equal(launcher.positionr.position, shot.transform.position);
        // 1000 × 0.02 s / 2 kg = 10 m/s along the camera's forward z.
        Assert.Equal(new Vector3(0f, 0f, 10f), shot.GetComponent<Rigidbody>().velocity);
        Assert.True(launcher.fire.IsPlaying("rocketLaunchAnim"));
        Assert.Same(launcher.launchsound, Assert.Single(AudioSource.playedAtPoint).clip);
        Assert.Equal("1", launcher.ammoText.text);
        EngineHost.Run(0.5f);
        launcher.Fire();
        // After the delay the last rocket goes.
        Assert.Equal(0, launcher.rocketAmmo);

        Vector3 point = new Vector3(0f, 0.9f, 9f);
        // One contact point at z 9, with a normal pointing back toward the launcher.
        shot.SendMessage("OnCollisionEnter", new Collision(enemy.GetComponent<Collider>(), new[] { new ContactPoint(point, Vector3.back) }));
        EngineHost.Step();
        // The rocket is destroyed by the next frame.
        Assert.False(shot);
        Transform blast = GameObject.Find("Detonator(Clone)").transform, scorch = GameObject.Find("Scorch(Clone)").transform;
        Assert.Equal(new[] { point, point }, new[] { blast.position, scorch.position });
        // Both spawned objects stand with their up axis along the contact normal.
        Assert.True(Vector3.Distance(Vector3.back, blast.up) < 1e-4f && Vector3.Distance(Vector3.back, scorch.up) < 1e-4f);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ShootingTheGateLockUntilItBreaksUnlocksOnceAndOpenDoorPlaysTheDoor()
    {
        Level();
        // The Player's AudioSource is where the gate plays its success sound.
        AudioSource voice = GameObject.Find("Player").AddComponent<AudioSource>();
        // Layer 30 is added so the padlock box can be shot.
        gun.bulletMask |= 1 << 30;
        BreakableObject padlock = Box("Lock", 30, 3f).AddComponent<BreakableObject>();
        openGate gate = new GameObject("Gate").AddComponent<openGate>();
        gate.trigger1 = padlock;
        gate.animz = gate.gameObject.AddComponent<Animation>();
        gate.animz.AddClip(new AnimationClip(), "doorOpenSample1");
        gate.successSound = new AudioClip();
        gate.lockIndicator = LevelScene.NewChild("Indicator", gate.gameObject);
        gate.lockIndicator.AddComponent<MeshRenderer>();
        // The gate checks its trigger every 0.1 s.
        gate.checkTimer = 0.1f;
        EngineHost.Run(1.5f);
        Material light = gate.lockIndicator.GetComponent<Renderer>().material;
        Assert.Equal(Color.red, light.color);

        Press("Fire1", 0.15f);
        Assert.True(padlock.broken);
        // The broken padlock turns the indicator green and unlocks the gate.
        Assert.Equal(Color.green, light.color);
        Assert.True(gate.unlocked);
        EngineHost.Run(1f);
        // The success sound plays once, not on every check.
        Assert.Equal(1, voice.oneShotCount);
        Assert.Same(gate.successSound, voice.lastPlayed);

        gate.OpenDoor();
        Assert.True(gate.animz.IsPlaying("doorOpenSample1"));
        // OpenDoor plays the door clip and disables the gate.
        Assert.False(gate.enabled);
        AssertNoScriptErrors();
    }
}
