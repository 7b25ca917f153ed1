/*
 * Sets up the level's objects in code when the host loads the scene, with no scene file. Load
 * registers Build under Name and then boots the host. Build wires the HUD managers' fields to new
 * child objects, then puts a camera, weapon holder and gun under the player, and one enemy under
 * an EnemyManager. NewChild, NewText and AddClips are the shared helpers that make the parented
 * objects and the named animation clips.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one level in code, as the editor's scene would hold it: the player with its camera and
/// one weapon, the HUD managers, the launch controller, internet ping, and one enemy on layer 13
/// ten metres in front of the player. Scenes are not written; this is the host's part.
/// </summary>
public static class LevelScene
{
    public const string Name = "Level1";

    /// <summary>Registers the level and loads it. Call after EngineHost.Reset.</summary>
    public static void Load()
    {
        // Build is handed over here, not called, so the objects are made only when the host builds
        // the scene.
        EngineHost.AddScene(Name, Build);
        EngineHost.Boot();
    }

    public static void Build()
    {
        GameObject ui = new GameObject("UI");
        UIInformationManager info = ui.AddComponent<UIInformationManager>();
        info.m_AmmoText = NewText("AmmoText", ui);
        info.m_ArmorText = NewText("ArmorText", ui);
        info.m_TimerText = NewText("TimerText", ui);
        info.m_EnemyText = NewText("EnemyText", ui);
        info.m_LevelText = NewText("LevelText", ui);
        UIManager uiManager = ui.AddComponent<UIManager>();
        uiManager.m_EarnAmmoButton = NewChild("EarnAmmoButton", ui).AddComponent<EarnAmmoScript>();
        uiManager.ArmorUIBar = NewChild("ArmorUIBar", ui);
        uiManager.nightVisionGoggles = NewChild("NightVisionGoggles", ui);
        uiManager.crouchButton = NewChild("CrouchButton", ui);
        uiManager.rateUsGameObject = NewChild("RateUs", ui);

        new GameObject("LaunchController").AddComponent<LaunchController>();
        new GameObject("InternetPing").AddComponent<InternetPing>();

        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<FPSPlayer>();
        player.AddComponent<FPSRigidBodyWalker>();
        player.AddComponent<InputControl>();
        player.AddComponent<Ironsights>();

        GameObject camera = NewChild("Main Camera", player);
        camera.tag = "MainCamera";
        // The player stands at the origin, so the camera sits at world (0, 0.9, 0), the same
        // height as the enemy's centre.
        camera.transform.localPosition = new Vector3(0f, 0.9f, 0f);
        camera.AddComponent<Camera>();
        camera.AddComponent<SmoothMouseLook>();
        // Each clip is empty, so a lookup by one of these names finds a clip but it animates
        // nothing.
        AddClips(camera.AddComponent<Animation>(), "CameraReloadMP5", "CameraReloadAK47", "CameraReloadPistol", "CameraReloadSingle", "CameraSwitch");

        GameObject weapons = NewChild("Weapons", camera);
        weapons.AddComponent<PlayerWeapons>();
        weapons.AddComponent<AudioSource>();
        weapons.AddComponent<AudioSource>();
        weapons.AddComponent<WeaponEffects>();

        GameObject gun = NewChild("Gun", weapons);
        AddClips(gun.AddComponent<Animation>(), "RifleSprinting", "PistolSprinting");
        Weapon weapon = gun.AddComponent<Weapon>();
        weapon.weaponMesh = NewChild("GunMesh", gun);
        AddClips(weapon.weaponMesh.AddComponent<Animation>(), "Fire", "Reload", "Ready", "Neutral");
        weapon.values = new Weapon.Values(25, 0.1f, 100f, 55f);
        // Fills the clip at start, so firing can begin without a reload.
        weapon.bulletsLeft = weapon.bulletsPerClip;
        weapon.startedWeapon = true;
        // 1 << 13 is 8192, a mask with only layer 13 set, which is the enemy's layer below.
        weapon.bulletMask = 1 << 13;

        GameObject enemies = new GameObject("Enemies");
        enemies.AddComponent<EnemyManager>();
        GameObject enemy = NewChild("Enemy", enemies);
        enemy.layer = 13;
        enemy.transform.position = new Vector3(0f, 0.9f, 10f);
        // A 2-metre box centred at (0, 0.9, 10) spans y from -0.1 to 1.9 and z from 9 to 11, so a
        // straight line ahead from the camera meets it.
        enemy.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<Stats>().hitPoints = 400f;
    }

    public static GameObject NewChild(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // With worldPositionStays false, the new child keeps its identity local transform and sits
        // at its parent's origin until moved.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static Text NewText(string name, GameObject parent)
    {
        return NewChild(name, parent).AddComponent<Text>();
    }

    static void AddClips(Animation animation, params string[] names)
    {
        foreach (string name in names)
        {
            animation.AddClip(new AnimationClip(), name);
        }
    }
}
