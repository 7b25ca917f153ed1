/*
 * Runs one first-person weapon. Each physics step it pushes clip and reserve counts to the UI,
 * works out whether the gun is ready, lowered or sprinting, and starts or cancels reloads and
 * sprint animations. Each frame it reads fire input and routes semi, auto, burst or charged-bow
 * shots to Fire, fades the muzzle flash and light, and eases gunAngles toward gunAnglesTarget.
 * Fire checks the clip, fire rate, underwater and sprint/ready timers, then starts FireOneShot.
 * FireOneShot plays sound and animation, applies recoil, spends a round and casts one ray or
 * sphere per projectile into ApplyDamage. Reload refills the whole clip or loads shells in passes,
 * and Start must run first to cache the player components every other method uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Three Animation components are driven. The one on this object holds the sprint clips, the one on
/// weaponMesh holds Fire, Reload, Ready, Neutral and the swing clips, and the main camera's holds
/// the camera reload and swing clips.
/// </summary>
public class Weapon : MonoBehaviour
{
    // The type of weapon, used throughout the script to determine weapon behaviour
    [ReadOnlyAttribute] public WeaponType type;

    // The ID of the weapon, matches an entry in the PlayerWeapons
    [ReadOnlyAttribute]public WeaponID id;

    // Bool to determine if teh weapon was the first weapon selected, make sure to keep it set correctly*
    public bool startedWeapon;

    // Bool to determine if the weapon has been unlocked, bit of a hacky way to keep track despite being a prefab, can PlayerPrefs instead if needed
    public bool unlocked;

    // Weapon stats like damage, fire rate, fov and range.
    [ReadOnlyAttribute, SerializeField] private WeaponStats stats;
    /// <summary>
    /// Looked up in Start; every use is null-checked except the reward call in Update. It receives
    /// the clip count and clip size every fixed step.
    /// </summary>
    private UIManager m_UIManager;

    // the dropped weapon object, used for spawning the weapon when dropping it.
    [ReadOnlyAttribute]public GameObject weaponDropObj;

    // the camera object, needs to be searched for in the first person character controller, used for raycasting and bullet positioning.
    [HideInInspector]public GameObject cameraObj;

    // Ammo button for the UI
    [ReadOnlyAttribute]public EarnAmmoScript m_AmmoButton;

    // LaunchController object
    LaunchController m_LaunchController;

    // the weapon mesh, gotten straight from a GetChild(0) on the parent object
    [ReadOnlyAttribute]public GameObject weaponMesh;

    // Self explanatory
    public bool canDoHeadShot;
    /// <summary>
    /// Set to zero at the start of each FireOneShot and counted up per Flesh-tagged hit, so only
    /// the first flesh hit of one trigger pull spawns impact effects, even across several pellets.
    /// </summary>
    int hitCount;

    // Firemode bool, allows Auto weapons to be switchable between semiAuto and auto with the fireModePress
    [ReadOnlyAttribute]public bool fireModeSelectable;
    /// <summary>
    /// Latch for the fire-mode button. Cleared when a mode change happens and set again only once
    /// the button is released, so holding the button cycles one mode, not one per step.
    /// </summary>
    bool fireModeReset;

    // firemode bool, used while shooting to determine weather the gun needs to fire only once per press or automatically on hold
    [ReadOnlyAttribute]public bool semiAuto;
    /// <summary>
    /// Semi-auto latch. Set after a semi shot or the start of a bow charge, and cleared on trigger
    /// release, at reload start and on arrow release. Fire refuses to shoot while it and semiAuto
    /// are both set.
    /// </summary>
    bool fireReloadBurst;

    // Firemode bool, used for gun that have the burstFire mechanic
    [ReadOnlyAttribute]public bool burstFire;

    // Firemode bool, used over the burstFire for weapons that are burst capable
    [ReadOnlyAttribute]public bool burstAndAuto;

    // Used in the shooting logic, determines when to fire a new bullet in the burst
    bool burst;
    /// <summary>
    /// Counted up in FireOneShot only while burstFire is set. Update keeps calling Fire until it
    /// reaches burstShots.
    /// </summary>
    int burstBulletsFired;
    /// <summary>
    /// Stops a second burst from starting while the trigger is still held after one began. Cleared
    /// on release.
    /// </summary>
    bool cantReFireBurst;

    // Firemode bool, for weapons that can fire multiple projectiles at once (making a spread) and needs them all to hit the exact same spot, automatically sets the weapon to semi also
    [ReadOnlyAttribute] public bool silentShots;
    /// <summary>
    /// Cleared on trigger release and set after an underwater empty click. An AI-driven shot
    /// (aiFire) only triggers while it is false.
    /// </summary>
    bool hitOnce;

    // Bool used for the Blade function, makes sure when walking towards an enemy each hit doesn't apply 50x the damage
    [ReadOnlyAttribute] public bool unarmed;

    // Timer used for making sure the melee weapon will apply damage only after a certain period of time has passed since started swing
    [ReadOnlyAttribute] public float meleeSwingDelay;

    // onesided bool to determine if the animation only needs to go left>right, not left>right>left, for more of a slashing effect. May need to be tweaked for swords.
    [ReadOnlyAttribute] public bool oneSided;
    /// <summary>
    /// Picks the next melee swing: true gives a right swing, false a left one. It flips after each
    /// swing unless oneSided is set, in which case every swing uses the starting side (false, so
    /// left).
    /// </summary>
    bool oneSidedSwitch;

    // Timer for the purpose of firerates
    [HideInInspector]public float shootStartTime;

    /// <summary>
    /// Cached in Start and again in OnEnable when switching in. Its rotation sets the spread
    /// direction in GetBulletDir, and Update writes gunAngles into it.
    /// </summary>
    Transform myTransform;
    // Used to restore gun angles after mouselook when sprinting, fire etc
    public Transform mainCamTransform;

    /// <summary>
    /// These player components are fetched in Start from the FPSPlayer found through Locator.
    /// FixedUpdate, Update and Fire dereference them without checks, so Start has to have run.
    /// </summary>
    FPSRigidBodyWalker FPSWalker;
    PlayerWeapons weaponManager;

    Ironsights Iron;
    FPSPlayer player;
    InputControl Input;
    SmoothMouseLook MouseLook;
    WeaponEffects WpnEffects;

    // Used by the bullet impact particles, obsolete, will be using decals soon
    [HideInInspector]public bool dropWillDupe;

    // Gun positions for when zoomed or running after firing, leftover from the unity demo
    public Vector3 weaponNormalPosition;
    public Vector3 weaponZoomPosition;
    public Vector3 weaponSprintPosition;

    // Bool must be enabled for gun if using the Pistol sprint animation
    [ReadOnlyAttribute] public bool PistolSprintAnim;

    // Used for when shootings and when sprinting, when not True the gun angles will be in the zoom/firing state instead of running.
    [HideInInspector]public bool shooting;
    /// <summary>
    /// True while the sprint clip was last played forward, meaning the gun is lowered. FixedUpdate
    /// flips it when it starts the clip forward or in reverse.
    /// </summary>
    [HideInInspector]public bool sprintAnimState;
    /// <summary>
    /// Set, with sprintStartTime, the first step the gun returns to a ready posture. Fire waits
    /// switchSprintDelay after that time before it shoots.
    /// </summary>
    [HideInInspector]public bool sprintState;

    // Sprint, reload, switch etc timers
    float sprintStartTime;
    /// <summary>
    /// Copied from FPSWalker each physics step. Used for the crouch-moving recoil case and the
    /// sprint-speed check in Reload.
    /// </summary>
    float inputX;
    float inputY;
    /// <summary>
    /// Rounds the clip lacks, worked out just before rounds are moved from reserve into the clip.
    /// </summary>
    int clipMissingBullets;
    /// <summary>
    /// Rounds in the clip. Spent one per trigger pull in FireOneShot and topped up from ammo by
    /// Reload or the interrupted-reload path in FixedUpdate.
    /// </summary>
    [ReadOnlyAttribute]public int bulletsLeft;
    /// <summary>
    /// Shells loaded so far in a shell-by-shell reload. Reload adds bulletsToReload per pass, and
    /// both FixedUpdate and Fire set it back to zero when a reload is interrupted or a shot is
    /// fired.
    /// </summary>
    [HideInInspector]public int bulletsReloaded;
    /// <summary>
    /// Time the current Reload pass began. FixedUpdate uses it to decide whether an interrupted
    /// magazine reload was far enough along to count.
    /// </summary>
    float reloadStartTime;
    // Reset canReload for bow shotguns
    [HideInInspector]    public bool reloadState;
    /// <summary>
    /// Marks that the clip was already refilled by an interrupted magazine reload, so it is not
    /// refilled twice. Cleared each step the gun is in a ready posture.
    /// </summary>
    bool canReload;
    /// <summary>
    /// Time of the last shell loaded. Fire waits reloadTime after it before a mid-reload shot is
    /// allowed.
    /// </summary>
    float shellReloadTime;
    /// <summary>
    /// Wait after leaving sprint before Fire may shoot: 0.4 s for rifles and 0.2 s with
    /// PistolSprintAnim.
    /// </summary>
    float switchSprintDelay;
    /// <summary>
    /// Set when the weapon is drawn. Fire and auto-reload wait until readyTime has passed since
    /// then.
    /// </summary>
    float readyStartTime;
    /// <summary>
    /// Set when the last shell of a shell reload goes in. FixedUpdate turns this into lastReload
    /// for reloadLastTime seconds.
    /// </summary>
    [HideInInspector] public float reloadLastStartTime;

    // Checks to see if enough time has passed to play the last shell reload SFX (For 1 shell bow shotguns)
    [HideInInspector] public bool lastReload;

    /// <summary>
    /// Arms the empty-click sound once per trigger press. Cleared after a click and set again on
    /// release.
    /// </summary>
    bool fireOnce;

    // Muzzleflash
    public Transform muzzleFlash;

    // Muzzleflash light, optional effect
    [ReadOnlyAttribute]public GameObject muzzleLightObj;

    // Barrel smoke particle effect on top of the gun (meant for SMP and LMGs)
    [ReadOnlyAttribute]public int barrelSmokeShots;
    /// <summary>
    /// Emitted at barrelSmokePos for half a second after a string of at least barrelSmokeShots
    /// shots.
    /// </summary>
    [ReadOnlyAttribute]public ParticleEmitter barrelSmokeParticles;
    [ReadOnlyAttribute]public Transform barrelSmokePos;
    /// <summary>
    /// Shots in the current string. Bumped per gun shot in Fire and reset after 0.75 s without
    /// shooting. It also drives recoil and spread growth when useRecoilIncrease is on.
    /// </summary>
    int multiBarrelSmokeShots;
    bool instantiateBarrelSmoke;
    float barrelSmokeStartTime;

    // Muzzle Smoke Particle Effect
    [ReadOnlyAttribute]public ParticleEmitter muzzleSmokeParticles;

    // How accurate the weapon is to the correct direction to the centre of the crosshair. Lower is more accurate.
    [ReadOnlyAttribute]public float shotSpread;
    /// <summary>
    /// Spread used for the last direction. Recomputed from shotSpread on every GetBulletDir call.
    /// </summary>
    float currentSpread;

    // Random rotation for recoil
    [HideInInspector]public Quaternion kickRotation;
    /// <summary>
    /// Posture-scaled recoil ranges, written by ApplyKickup before the random kick is drawn.
    /// </summary>
    float kickUpAmount;
    float kickSideAmount;

    // Used for weapons that require a view angle climb instead of just a random view roation (mostly snipers and LMGs)
    [ReadOnlyAttribute]public bool useViewClimb;

    // Used for increasing the recoil over pressing the fire button multiple times for gun like the M4 (mostly the 5.56 guns)
    [ReadOnlyAttribute]public bool useRecoilIncrease;

    // Shell effects lots of public variables for ease of use
    [ReadOnlyAttribute]public GameObject shellPrefabRB;
    [ReadOnlyAttribute]public GameObject shellPrefabMesh;
    [ReadOnlyAttribute]public Transform shellEjectPosition;
    [ReadOnlyAttribute]public float shellEjectDelay;


    //For bows and bow variants
    [ReadOnlyAttribute]public bool shootsArrows;
    /// <summary>
    /// Mesh of the loaded projectile held on the weapon. Hidden when a shot fires and shown again
    /// after the reload delay if reserve ammo remains.
    /// </summary>
    [ReadOnlyAttribute]public GameObject heldProjectileMesh;
    [ReadOnlyAttribute]public bool ThrowAnim;
    /// <summary>
    /// If set, each ray-cast shot also spawns this as a physics projectile through FireProjectile.
    /// </summary>
    public UnityEngine.Object projectileObj;
    [ReadOnlyAttribute]public UnityEngine.Object impactObj;

    // Weapon audio
    AudioSource[] weaponAudio;
    /// <summary>
    /// Both sources come from the weapon manager, so they are shared by every weapon. Index 0 plays
    /// shots and magazine reloads, and index 1 plays empty clicks, ready and shell-reload sounds.
    /// The manager needs at least two AudioSources.
    /// </summary>
    AudioSource fireAudio;
    AudioSource fireEmptyAudio;
    public AudioClip fireSnd;
    public AudioClip reloadSnd;
    public AudioClip reloadLastSnd;
    public AudioClip noammoSnd;
    public AudioClip readySnd;

    // Used for the sprites that show up in the UI when swapping weapons
    [ReadOnlyAttribute]public Sprite mySprite;

    // Wow learnt how to use refrence to objects, cahce them to avoid using Find methods
    CapsuleCollider FPSController;
    /// <summary>
    /// Damage, fireRate, range and fov read by the properties below. Replaced by applyStats in
    /// Start when an attachment manager is present.
    /// </summary>
    [SerializeField] private Values _values;

    /// <summary>
    /// When set, Start tells it the weapon id, initializes it and merges its stats into values.
    /// </summary>
    [ReadOnlyAttribute] [SerializeField] private WeaponAttachmentManager attachmentManager;
    /// <summary>
    /// Aim-down-sights look component. Gets the same view-climb recoil as MouseLook so both views
    /// climb together.
    /// </summary>
    SmoothMouseLook MouseLookAim;

    /// <summary>
    /// True while a bow is being charged. Set by a semi-auto press on a bow id and cleared when the
    /// arrow is released.
    /// </summary>
    [ReadOnlyAttribute] [SerializeField] [Header("New Bow implementation")]
    public bool fireArrow;
    /// <summary>
    /// Seconds the bow has been charged, added to each frame while fireArrow is set.
    /// </summary>
    [ReadOnlyAttribute] [SerializeField]private float arrowTimer;
    /// <summary>
    /// Impulse along the projectile's local z. Set only when a charged bow shot is released, so
    /// other projectile weapons reuse whatever value it last held.
    /// </summary>
    [ReadOnlyAttribute] [SerializeField] public float arrowPower;
    /// <summary>
    /// Latest spread direction. Refreshed every frame in Update and per pellet in FireOneShot, and
    /// read by _FireProjectile for the projectile's facing.
    /// </summary>
    [ReadOnlyAttribute] [SerializeField] public Vector3 direction;
    /// <summary>
    /// Spawn point for projectiles. _FireProjectile reads it without a null check.
    /// </summary>
    [SerializeField]public GameObject projectilePointOfOrigin;
    public bool usePathTrajectoryRender;
    /// <summary>
    /// Crosshair object found by name in Start. Update re-activates it whenever it is inactive.
    /// </summary>
    private GameObject cross;
    /// <summary>
    /// Lets non-player code trigger fire. Update treats it as a trigger pull while hitOnce is
    /// false.
    /// </summary>
    public bool aiFire;

    // Ammo and clip settings
    public int ammo = 150;
    /// <summary>
    /// Clip size. Also the upper bound bulletsLeft and bulletsToReload are clamped to in Start.
    /// </summary>
    public int bulletsPerClip = 30;
    /// <summary>
    /// Equal to bulletsPerClip for a magazine reload that fills the clip in one pass. Smaller
    /// values give a shell-by-shell reload that loads this many rounds per pass.
    /// </summary>
    public int bulletsToReload = 50;
    public int maxAmmo = 999;
    /// <summary>
    /// Physics push applied to hit rigidbodies that use gravity, scaled in ApplyDamage.
    /// </summary>
    [ReadOnlyAttribute] public int force = 200;
    public int headshotDamage = 300;
    /// <summary>
    /// Rays cast per trigger pull, each with its own spread, while only one round is spent. Two or
    /// more also slows the muzzle flash fade.
    /// </summary>
    [ReadOnlyAttribute] public int projectileCount = 1;
    [ReadOnlyAttribute] public int burstShots = 3;
    [ReadOnlyAttribute] public bool fireableUnderwater = true;
    [ReadOnlyAttribute] public bool showAimingCrosshair = true;
    [ReadOnlyAttribute] public bool droppable = true;
    [ReadOnlyAttribute] public bool addsToTotalWeaps = true;

    // Zoom settings
    public bool canZoom = true;
    [ReadOnlyAttribute] public float zoomFOVScope = 55f;
    [ReadOnlyAttribute] public float zoomFOV = 55f;

    // Sway and bob settings
    [ReadOnlyAttribute] public float swayAmountUnzoomed = 1f;
    [ReadOnlyAttribute] public float swayAmountZoomed = 1f;
    [ReadOnlyAttribute] public float sprintBobAmountX = 1f;
    [ReadOnlyAttribute] public float sprintBobAmountY = 1f;
    [ReadOnlyAttribute] public float walkBobAmountX = 1f;
    [ReadOnlyAttribute] public float walkBobAmountY = 1f;
    [ReadOnlyAttribute] public float proneBobAmountX = 1f;
    [ReadOnlyAttribute] public float proneBobAmountY = 1f;

    // Gun angles
    [HideInInspector] public Vector3 gunAnglesTarget = Vector3.zero;
    [HideInInspector] public Vector3 gunAngles = Vector3.zero;
    private Vector3 angularVelocity = Vector3.zero;
    private bool fireReset = true;

    // Animation and reload settings
    [ReadOnlyAttribute] public float fireAnimSpeed = 1f;
    /// <summary>
    /// Layers that rays and sphere casts can hit.
    /// </summary>
    public LayerMask bulletMask = 0;
    /// <summary>
    /// bulletMask without layer 18. Used for the second ray after a Water hit.
    /// </summary>
    private LayerMask ignoreBulletMask = 0;
    public float reloadTime = 1.75f;
    public float reloadAnimSpeed = 1.15f;
    [ReadOnlyAttribute] public float shellRldAnimSpeed = 0.7f;
    [ReadOnlyAttribute] public float readyAnimSpeed = 1f;
    [ReadOnlyAttribute] public float readyTime = 0.6f;
    /// <summary>
    /// How long after the last shell loads that Fire stays blocked through lastReload.
    /// </summary>
    [HideInInspector] public float reloadLastTime = 1.2f;

    // Muzzle effects settings
    private float muzzleLightFadeSpeedBase = 6.5f;
    /// <summary>
    /// Tint pushed to the flash material. The alpha is set on each shot and faded in Update.
    /// </summary>
    [HideInInspector] public Color muzzleFlashColor = new Color(1f, 1f, 1f, 0f);
    [ReadOnlyAttribute] public float muzzleLightDelay = 0.1f;
    [ReadOnlyAttribute] public float muzzleLightReduction = 100f;
    [ReadOnlyAttribute] public bool useBarrelSmoke = true;
    private Color MuzzleSmokeColor = Color.white;
    [ReadOnlyAttribute] public float muzzleSmokeAlpha = 0.25f;

    // Recoil settings
    [ReadOnlyAttribute] public float kickUp = 7f;
    [ReadOnlyAttribute] public float kickSide = 2f;
    [ReadOnlyAttribute] public float kickBackAmtUnzoom = -0.025f;
    [ReadOnlyAttribute] public float kickBackAmtZoom = -0.0175f;
    [ReadOnlyAttribute] public float viewClimbUp = 1f;
    [ReadOnlyAttribute] public float viewClimbSide = 1f;
    [ReadOnlyAttribute] public float viewClimbRight = 0.75f;
    /// <summary>
    /// Shots in a string before useRecoilIncrease starts growing kick and spread.
    /// </summary>
    [ReadOnlyAttribute] public int shotsBeforeRecoil = 4;
    [ReadOnlyAttribute] public float viewKickIncrease = 1.75f;
    [ReadOnlyAttribute] public float aimDirRecoilIncrease = 2f;

    // Shell ejection settings
    [ReadOnlyAttribute] public Vector3 shellEjectDirection = new Vector3(0f, 0f, 0f);
    [ReadOnlyAttribute] public Vector3 shellScale = new Vector3(1f, 1f, 1f);
    [ReadOnlyAttribute] public float shellForce = 0.2f;
    [ReadOnlyAttribute] public float shellUp = 0.75f;
    [ReadOnlyAttribute] public float shellSide = 1f;
    [ReadOnlyAttribute] public float shellForward = 0.1f;
    [ReadOnlyAttribute] public float shellRotateUp = 0.25f;
    [ReadOnlyAttribute] public float shellRotateSide = 0.25f;
    [ReadOnlyAttribute] public int shellDuration = 5;

    // Projectile settings
    [ReadOnlyAttribute] public float projectileSpeed = 1f;
    [ReadOnlyAttribute] public float impactDuration = 0.5f;
    /// <summary>
    /// Upper limit on arrowPower, in seconds of charge.
    /// </summary>
    [SerializeField] public float arrowMaxPower = 3f;
    /// <summary>
    /// Added as an upward ConstantForce to each spawned projectile, offsetting part of gravity.
    /// </summary>
    [SerializeField] public float negativeGravity = 3f;

    public Weapon(){}

    /// <summary>
    /// Reads through values, so the result reflects any attachment stats applyStats merged in.
    /// </summary>
    public int damage
    {
        get
        {
            return values.damage;
        }
    }

    /// <summary>
    /// Minimum seconds between shots, compared with shootStartTime in Fire, FixedUpdate and the
    /// barrel-smoke logic.
    /// </summary>
    public float fireRate
    {
        get
        {
            return values.fireRate;
        }
    }

    public float range
    {
        get
        {
            return values.range;
        }
    }

    public float fov
    {
        get
        {
            return values.fov;
        }
    }

    /// <summary>
    /// Values is a struct, so the getter hands out a copy. Changing a field on that copy leaves
    /// _values unchanged; assign a whole Values through the setter instead.
    /// </summary>
    public Values values
    {
        get
        {
            return _values;
        }

        set
        {
            _values = value;
        }
    }

    public WeaponStats Stats
    {
        get
        {
            return stats;
        }
    }

    public WeaponAttachmentManager AttachmentManager
    {
        get
        {
            return attachmentManager;
        }
    }

    // Use this for initialization
    void Start()
    {
        // These services come from Locator, and the player lookup below is used without a null
        // check. The player must exist before this weapon starts.
        m_UIManager = Locator.Get<UIManager>();
        m_LaunchController = Locator.Get<LaunchController>();

        // Resources.FindObjectsOfTypeAll includes inactive objects, so the crosshair is found even
        // when hidden.
        cross = findObjectInAnyScene("crosshairs_icon");

        if (m_UIManager)
        {
            // Only taken when a UIManager exists. Update later uses m_AmmoButton without a check.
            m_AmmoButton = m_UIManager.m_EarnAmmoButton;
        }

        weaponManager = Locator.Get<PlayerWeapons>();
        myTransform = transform;
        mainCamTransform = UnityEngine.Camera.main.transform;
        player = Locator.Get<FPSPlayer>();
        FPSWalker = player.FPSWalkerComponent;
        Iron = player.IronsightsComponent;
        weaponManager = player.weaponManager;
        Input = player.InputComponent;
        MouseLook = player.MouseLookComponent;
        MouseLookAim = player.IronsightsComponent.AimingSmoothMouseLookComponent;
        WpnEffects = player.WeaponEffectsComponent;
        // Index 0 is the fire source and index 1 the empty/ready source; the fire clip is
        // preloaded here.
        weaponAudio = weaponManager.GetComponents<AudioSource>();
        fireEmptyAudio = weaponAudio[1];
        fireAudio = weaponAudio[0];
        fireAudio.clip = fireSnd;
        FPSController = player.GetComponent<CapsuleCollider>();

        if (!unarmed)
        {
            // A zero meleeSwingDelay marks a gun: hide the flash, read its tint, and clamp the
            // clip to its size. Melee weapons start with a full clip instead.
            if (meleeSwingDelay == 0f)
            {
                if (muzzleFlash != null)
                {
                    muzzleFlash.GetComponent<Renderer>().enabled = false;
                    muzzleFlashColor = muzzleFlash.GetComponent<Renderer>().material.GetColor("_TintColor");
                }

                if (muzzleLightObj)
                {
                    muzzleLightObj.GetComponent<Light>().enabled = false;
                }

                bulletsLeft = Mathf.Clamp(bulletsLeft, 0, bulletsPerClip);
            }
            else
            {
                bulletsLeft = bulletsPerClip;
            }


            // Semi weapons fade the flash at 3.5 per second and auto weapons at 6.5, while any
            // weapon with two or more projectiles uses 2.
            if (semiAuto)
            {
                if (projectileCount < 2)
                {
                    muzzleLightFadeSpeedBase = 3.5f;
                }
                else
                {
                    muzzleLightFadeSpeedBase = 2f;
                }
            }
            else if (projectileCount < 2)
            {
                muzzleLightFadeSpeedBase = 6.5f;
            }
            else
            {
                muzzleLightFadeSpeedBase = 2f;
            }

            // Layer 18 is removed so the second ray from a water surface (in FireOneShot) passes
            // through water to what lies below.
            ignoreBulletMask = bulletMask & ~(1 << 18);
            shootStartTime = -1f;


            // Copied so spread has a value before the first GetBulletDir call.
            currentSpread = shotSpread;

            // Snaps the weapon straight to its target angles so Update's smoothing does not swing
            // it in from zero.
            gunAngles = gunAnglesTarget;
            myTransform.localEulerAngles = gunAngles;

            // Negative speed plays the sprint clip backward, keeping the weapon in its raised pose
            // at spawn.
            gameObject.GetComponent<Animation>()["RifleSprinting"].speed = -1.5f;

            if (PistolSprintAnim)
            {
                gameObject.GetComponent<Animation>()["PistolSprinting"].speed = -1.5f;
            }

            weaponMesh.GetComponent<Animation>()["Fire"].speed = fireAnimSpeed;
            weaponMesh.GetComponent<Animation>()["Reload"].speed = reloadAnimSpeed;
            weaponMesh.GetComponent<Animation>()["Ready"].speed = readyAnimSpeed;

            // Shell-by-shell weapons get their Neutral clip sped up. The AnimationState is checked
            // because that clip may be missing.
            if (bulletsToReload != bulletsPerClip)
            {
                AnimationState Neutral = weaponMesh.GetComponent<Animation>()["Neutral"];

                if (Neutral)
                {
                    Neutral.speed = 1.5f;
                }
            }

            // Keeps reserve within maxAmmo and the per-pass load within the clip size before any
            // reload math uses them.
            ammo = Mathf.Clamp(ammo, 0, maxAmmo);
            bulletsToReload = Mathf.Clamp(bulletsToReload, 0, bulletsPerClip);
        }

        // Melee and unarmed weapons never zoom, which keeps the zoomed-gun branches of recoil and
        // spread from applying to them.
        if (unarmed || meleeSwingDelay > 0f)
        {
            canZoom = false;
        }

        // Attachments are set up before applyStats so their bonuses are part of values. Then ammo
        // banked in PlayerPrefs under the id name is added and the key set to zero, so it is
        // granted once. A missing key reads as 0.
        if (attachmentManager != null)
        {
            attachmentManager.Set(id);
            attachmentManager.Initialize();
            applyStats();

            int ammoRestored = PlayerPrefs.GetInt(id.ToString());
            ammo += ammoRestored;
            PlayerPrefs.SetInt(id.ToString(), 0);
        }
    }

    //-------------------------------------------------------------
    GameObject findObjectInAnyScene(string name)
    {
        // Linear scan over every Transform, including inactive ones. It returns the first exact
        // name match or null when none exists.
        Transform[] trs = Resources.FindObjectsOfTypeAll<Transform>();
        Debug.LogFormat("Number of objects: {0}", trs.Length);

        for (int i = 0; i < trs.Length; i++)
        {
            if (trs[i].name == name)
            {
                Debug.LogFormat("{0} found", name);
                return trs[i].gameObject;
            }
        }

        Debug.LogFormat("{0} not found", name);
        return null;
                
    }
    
    void OnEnable()
    {
        // Unity calls OnEnable before Start on the first enable, so these references are fetched
        // here too rather than relying on Start.
        player = Locator.Get<FPSPlayer>();
        Iron = player.IronsightsComponent;
        weaponManager = Locator.Get<PlayerWeapons>();
        weaponAudio = weaponManager.GetComponents<AudioSource>();
        fireEmptyAudio = weaponAudio[1];
        fireAudio = weaponAudio[0];
        FPSController = player.GetComponent<CapsuleCollider>();

        // Skipped during the first two seconds of a level so spawning does not play the draw sound
        // and animation.
        if (!unarmed && Time.timeSinceLevelLoad > 2f)
        {
            // When the weapon is switched in, any reload is dropped, the ready sound plays, angles
            // snap to the target and the Ready clip crossfades in. readyStartTime is backdated one
            // frame; Fire and auto-reload wait readyTime from it.
            if (weaponManager.switching)
            {
                StopCoroutine("Reload");
                Iron.reloading = false;
                fireEmptyAudio.volume = 1f;
                fireEmptyAudio.pitch = 1f * Time.timeScale;
                fireEmptyAudio.clip = readySnd;
                fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                readyStartTime = Time.time - Time.deltaTime;
                myTransform = transform;
                gunAngles = gunAnglesTarget;
                myTransform.localEulerAngles = gunAngles;
                weaponMesh.GetComponent<Animation>()["Ready"].speed = readyAnimSpeed;
                weaponMesh.GetComponent<Animation>().CrossFade("Ready", 0.35f, PlayMode.StopAll);
            }
        }
    }

    void FixedUpdate()
    {
        // Skipped while paused. The deltaTime check keeps input from being copied on a zero-length
        // step.
        if (Time.timeScale > 0f)
        {
            if (Time.deltaTime > 0f)
            {
                inputX = FPSWalker.inputX;
                inputY = FPSWalker.inputY;
            }

            if (meleeSwingDelay == 0f && !unarmed)
            {
                // Shows clip over reserve, for example "AMMO: 12/90", and sends the clip count and
                // size to the UI manager.
                UIInformationManager.Instance.m_AmmoText.text = "AMMO: " + bulletsLeft.ToString() + "/" + ammo.ToString();

                if (m_UIManager)
                {
                    m_UIManager.SetAmmo(bulletsLeft, bulletsPerClip);
                }
            }
            else
            {
                UIInformationManager.Instance.m_AmmoText.text = "AMMO: " + bulletsLeft.ToString() + "/" + ammo.ToString();

                if (m_UIManager)
                {
                    m_UIManager.SetAmmo(bulletsLeft, bulletsPerClip);
                }
            }

            if (!unarmed)
            {
                // Nothing below runs once the player has under one hit point.
                if (player.hitPoints < 1f)
                {
                    //ignore
                }
                else
                {
                    // lastReload stays true for reloadLastTime seconds after the last shell goes
                    // in, and Fire refuses to shoot during that window.
                    if (reloadLastStartTime + reloadLastTime > Time.time) {
                        lastReload = true;
                    }
                    else
                    {
                        lastReload = false;
                    }
                    // A reload is interrupted in three cases: sprinting while moving without
                    // holding fire, holding fire during a shell reload once at least twice
                    // bulletsToReload shells have gone in, or hiding the weapon.
                    if (FPSWalker.sprintActive && !Input.fireHold && !lastReload && !FPSWalker.cancelSprint && FPSWalker.moving || (Input.fireHold && bulletsToReload != bulletsPerClip && Iron.reloading && bulletsReloaded >= bulletsToReload * 2f || FPSWalker.hideWeapon))
                    {
                        if (Iron.reloading)
                        {
                            Iron.reloading = false;
                            StopCoroutine("Reload");

                            // A shell reload that is cut off restarts its shell count and returns
                            // to the Neutral clip.
                            if (bulletsToReload != bulletsPerClip)
                            {
                                bulletsReloaded = 0;
                            }

                            if (bulletsToReload != bulletsPerClip)
                            {
                                weaponMesh.GetComponent<Animation>()["Neutral"].speed = 1.5f;
                                weaponMesh.GetComponent<Animation>().Play("Neutral", PlayMode.StopAll);
                            }

                            // Jumping every camera reload and switch clip to its end stops the
                            // camera motion along with the reload.
                            UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadMP5"].normalizedTime = 1f;
                            UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadAK47"].normalizedTime = 1f;
                            UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadPistol"].normalizedTime = 1f;
                            UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadSingle"].normalizedTime = 1f;
                            UnityEngine.Camera.main.GetComponent<Animation>()["CameraSwitch"].normalizedTime = 1f;

                            // A magazine reload cut off past half its time counts as done. With
                            // reloadTime 1.75 and 1.0 s elapsed, a clip of 30 holding 7 takes 23
                            // from reserve, or all of reserve if fewer remain. canReload keeps
                            // this from repeating.
                            if (bulletsToReload == bulletsPerClip && reloadStartTime + reloadTime / 2f < Time.time && !canReload)
                            {
                                clipMissingBullets = bulletsPerClip - bulletsLeft;
                                if (ammo >= clipMissingBullets)
                                {
                                    ammo -= clipMissingBullets;
                                    bulletsLeft = bulletsPerClip;
                                }
                                else
                                {
                                    bulletsLeft += ammo;
                                    ammo = 0;
                                }

                                canReload = true;
                            }
                            else
                            {
                                // Before the halfway point nothing is loaded, and the Reload clip
                                // is played backward at 1.5 times its speed to lower the magazine
                                // again.
                                fireEmptyAudio.clip = null;

                                if (bulletsToReload == bulletsPerClip)
                                {
                                    weaponMesh.GetComponent<Animation>()["Reload"].speed = -reloadAnimSpeed * 1.5f;
                                    weaponMesh.GetComponent<Animation>().CrossFade("Reload", 0.35f, PlayMode.StopAll);
                                }
                            }
                        }
                    }
                    else if (bulletsLeft <= 0 && shootStartTime + fireRate < Time.time && fireReset && ammo > 0 && !Iron.reloading && !weaponManager.switching && readyStartTime + readyTime < Time.time)
                    {
                        StartCoroutine("Reload");

                        if (bulletsToReload == bulletsPerClip)
                        {
                            weaponMesh.GetComponent<Animation>()["Reload"].speed = reloadAnimSpeed;
                        }

                        weaponMesh.GetComponent<Animation>()["Ready"].speed = readyAnimSpeed;
                    }

                    // Stops a queued shell ejection when the walker can run.
                    if (FPSWalker.canRun)
                    {
                        StopCoroutine("SpawnShell");
                    }

                    if (!FPSWalker.hideWeapon)
                    {
                        // Cleared each step; only the climbing branch below sets it to a negative
                        // offset.
                        Iron.climbMove = 0f;

                        // Any of these conditions puts the gun in its ready posture: not sprinting
                        // or prone, reloading, crouched, zoomed with a gun, jumping, falling more
                        // than 0.75, or holding fire while standing. Each time this state is
                        // entered, the time is recorded for Fire's sprint delay.
                        if (!FPSWalker.sprintActive && !FPSWalker.prone || (Iron.reloading || FPSWalker.crouched || (player.zoomed && meleeSwingDelay == 0f || (Mathf.Abs(inputX) > 0.75f && Mathf.Abs(inputY) < 0f && !FPSWalker.prone || (FPSWalker.cancelSprint || !FPSWalker.grounded && FPSWalker.jumping || (FPSWalker.fallingDistance > 0.75f || Input.fireHold && !FPSWalker.prone))))))
                        {
                            if (!sprintState)
                            {
                                sprintStartTime = Time.time;
                                sprintState = true;
                            }

                            fireReset = true;
                            canReload = false;
                        }
                        else if (Mathf.Abs(inputY) > 0f || Mathf.Abs(inputX) > 0f && FPSWalker.prone)
                        {
                            sprintState = false;

                            if (Iron.reloading)
                            {
                                fireReset = false;
                            }
                            else if (player.zoomed && meleeSwingDelay == 0f)
                            {
                                fireReset = true;
                            }
                            else
                            {
                                fireReset = false;
                            }
                        }
                        else
                        {
                            // Standing still while sprint is active still counts as ready to fire.
                            if (!sprintState)
                            {
                                sprintStartTime = Time.time;
                                sprintState = true;
                            }

                            fireReset = true;
                        }
                    }
                    else if (!FPSWalker.lowerGunForClimb)
                    {
                        // A hidden weapon that is not being lowered for climbing is treated as
                        // ready, so sprint timing resets when it comes back.
                        if (!sprintState)
                        {
                            sprintStartTime = Time.time;
                            sprintState = true;
                        }

                        fireReset = true;
                    }
                    else
                    {
                        // Lowering for a climb drops the gun by 0.4, or 1.4 for melee weapons, and
                        // blocks firing.
                        if (meleeSwingDelay == 0f)
                        {
                            Iron.climbMove = -0.4f;
                        }
                        else
                        {
                            Iron.climbMove = -1.4f;
                        }

                        fireReset = false;
                        sprintState = false;
                    }

                    if (Input.fireHold)
                    {
                        // One empty click per press when clip and reserve are both empty and the
                        // sprint clip is under 35% through, meaning the gun is mostly raised.
                        if (fireOnce && fireReset && bulletsLeft <= 0 && ammo <= 0 && (!PistolSprintAnim && gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime < 0.35f || PistolSprintAnim && gameObject.GetComponent<Animation>()["PistolSprinting"].normalizedTime < 0.35f))
                        {
                            fireEmptyAudio.volume = 1f;
                            fireEmptyAudio.pitch = 1f;
                            fireEmptyAudio.clip = noammoSnd;
                            fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                            shooting = false;
                            fireOnce = false;
                        }
                    }
                    else
                    {
                        // Releasing fire re-arms the empty click and clears hitOnce so aiFire can
                        // shoot again.
                        fireOnce = true;
                        hitOnce = false;
                    }

                    if (Input.fireModePress || Input.xboxDpadUpPress)
                    {
                        // Mode changes need a fresh press, a ready gun, no reload and a mostly
                        // raised weapon. Any pending burst is dropped first.
                        if (fireModeReset && fireReset && !Iron.reloading && (!PistolSprintAnim && gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime < 0.35f || PistolSprintAnim && gameObject.GetComponent<Animation>()["PistolSprinting"].normalizedTime < 0.35f))
                        {

                            burst = false;
                            burstBulletsFired = 0;

                            // Cycle with burstAndAuto: semi goes to auto, then auto goes to burst,
                            // then burst goes to semi. Without it the weapon just toggles between
                            // semi and auto. Each change plays the no-ammo clip as a click.
                            if (fireModeSelectable && semiAuto)
                            {
                                semiAuto = false;
                                fireModeReset = false;

                                if (projectileCount < 2)
                                {
                                    muzzleLightFadeSpeedBase = 6.5f;
                                }
                                else
                                {
                                    muzzleLightFadeSpeedBase = 2f;
                                }

                                fireEmptyAudio.volume = 1f;
                                fireEmptyAudio.pitch = 1f;
                                fireEmptyAudio.clip = noammoSnd;
                                fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                            }
                            else if (fireModeSelectable && !semiAuto)
                            {
                                if (!burstAndAuto)
                                {
                                    semiAuto = true;
                                }
                                else if (burstFire)
                                {
                                    burstFire = false;
                                    semiAuto = true;
                                }
                                else
                                {
                                    burstFire = true;
                                }

                                fireModeReset = false;

                                if (projectileCount < 2)
                                {
                                    muzzleLightFadeSpeedBase = 3.5f;
                                }
                                else
                                {
                                    muzzleLightFadeSpeedBase = 2f;
                                }

                                fireEmptyAudio.volume = 1f;
                                fireEmptyAudio.pitch = 1f;
                                fireEmptyAudio.clip = noammoSnd;
                                fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                            }
                        }
                    }
                    else
                    {
                        fireModeReset = true;
                    }

                    // Barrel smoke starts after a string of at least barrelSmokeShots shots
                    // followed by a 0.25 s pause. It then emits for 0.5 s on steps when fire is
                    // released, a reload runs, or the fire-rate wait has passed. Holding breath
                    // suppresses it.
                    if (useBarrelSmoke && barrelSmokePos && !FPSWalker.holdingBreath)
                    {
                        if (!instantiateBarrelSmoke)
                        {
                            if (shootStartTime + 0.25f < Time.time && barrelSmokeParticles && multiBarrelSmokeShots >= barrelSmokeShots)
                            {
                                instantiateBarrelSmoke = true;
                                barrelSmokeStartTime = Time.time;
                            }
                        }
                        else if (barrelSmokeStartTime + 0.5f > Time.time)
                        {
                            if (!Input.fireHold || Iron.reloading || shootStartTime + fireRate < Time.time && Input.fireHold)
                            {
                                barrelSmokeParticles.transform.position = barrelSmokePos.position;
                                barrelSmokeParticles.Emit();
                            }
                        }
                        else
                        {
                            instantiateBarrelSmoke = false;
                        }
                    }

                    // The shot string ends after 0.75 s without a shot, which also resets the
                    // recoil-growth count.
                    if (shootStartTime + 0.75f < Time.time)
                    {
                        multiBarrelSmokeShots = 0;
                    }
                }

                // A ready posture, hidden weapon, crouch, rising from prone, reload, cancelled
                // sprint or standing still all raise the gun. The sprint clip is clamped to its
                // end and played backward at -2, or -4 for pistols, so it reverses from where it
                // stopped.
                if (fireReset || FPSWalker.hideWeapon || FPSWalker.crouched || FPSWalker.midPos < FPSWalker.standingCamHeight && FPSWalker.proneRisen || (Iron.reloading || FPSWalker.cancelSprint || !FPSWalker.moving))
                {
                    if (sprintAnimState)
                    {
                        weaponManager.sprintSwitchTime = Time.time;

                        if (!PistolSprintAnim)
                        {
                            if (gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime > 1f)
                            {
                                gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime = 1f;
                            }

                            gameObject.GetComponent<Animation>()["RifleSprinting"].speed = -2f;
                            gameObject.GetComponent<Animation>().CrossFade("RifleSprinting", 0.35f, PlayMode.StopAll);
                        }
                        else
                        {
                            if (gameObject.GetComponent<Animation>()["PistolSprinting"].normalizedTime > 1f)
                            {
                                gameObject.GetComponent<Animation>()["PistolSprinting"].normalizedTime = 1f;
                            }

                            gameObject.GetComponent<Animation>()["PistolSprinting"].speed = -4f;
                            gameObject.GetComponent<Animation>().CrossFade("PistolSprinting", 0.35f, PlayMode.StopAll);
                        }

                        sprintAnimState = false;
                    }
                }
                else if (!sprintAnimState)
                {
                    weaponManager.sprintSwitchTime = Time.time;

                    if (!PistolSprintAnim)
                    {
                        if (gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime < 0f)
                        {
                            gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime = 0f;
                        }
                        GetComponent<Animation>()["RifleSprinting"].speed = 2f;
                        GetComponent<Animation>().CrossFade("RifleSprinting", 0.35f, PlayMode.StopAll);
                    }
                    else
                    {
                        if (GetComponent<Animation>()["PistolSprinting"].normalizedTime < 0f)
                        {
                            GetComponent<Animation>()["PistolSprinting"].normalizedTime = 0f;
                        }
                        GetComponent<Animation>()["PistolSprinting"].speed = 4f;
                        GetComponent<Animation>().CrossFade("PistolSprinting", 0.35f, PlayMode.StopAll);
                    }

                    sprintAnimState = true;

                    // A reload in progress during a weapon switch gets its Reload clip crossfaded
                    // back in, since the sprint crossfade stopped all other clips.
                    if (weaponManager.switching && Iron.reloading)
                    {
                        weaponMesh.GetComponent<Animation>().CrossFade("Reload", 0.35f, PlayMode.StopAll);
                    }
                }
            }
        }
    }

    void Update()
    {
        // Keeps the crosshair shown on every frame, whatever hid it.
        if (cross != null && cross.activeSelf == false)
        {
            cross.SetActive(true);
        }

        // Turns the trajectory renderer on or off to match usePathTrajectoryRender, whenever the
        // component exists.
        if (weaponManager.activeWeapon.id != WeaponID.Bow || weaponManager.activeWeapon.id != WeaponID.Crossbow || weaponManager.activeWeapon.id != WeaponID.FireBow || weaponManager.activeWeapon.id != WeaponID.IceBow || weaponManager.activeWeapon.id != WeaponID.PlasmaBow || weaponManager.activeWeapon.id != WeaponID.SimpleCrossbow)
        {
          if (usePathTrajectoryRender)
          {
              if (GetComponent<WeaponTrajectory>())
              {
                  GetComponent<WeaponTrajectory>().enabled = true;
              }
          }
          else
          {
            if (GetComponent<WeaponTrajectory>())
            {
              GetComponent<WeaponTrajectory>().enabled = false;
            }
          }
        }

        // With clip and reserve both empty and internet available, the earn-ammo button is shown.
        // If the IAPAmmo flag is set, ammo is granted straight away instead.
        if (bulletsLeft < 1 && ammo < 1 && InternetPing.Instance.m_InternetAvailable)
        {
            if(!m_LaunchController.IAPAmmo)
            {
                m_AmmoButton.gameObject.SetActive(true);

            }
            else
            {
                m_UIManager.m_EarnAmmoButton.RewardAmmo();  // Automatically gives the player ammo.
            }
        }
        else
        {
            m_AmmoButton.gameObject.SetActive(false);
        }

        if (Time.timeScale > 0f)
        {
            // Sound pitch follows time scale, so slow motion lowers it.
            fireEmptyAudio.pitch = 1f * Time.timeScale;
            fireAudio.pitch = 1f * Time.timeScale;
            
            if (!unarmed)
            {
                if (player.hitPoints > 0f)
                {
                    // The flash fades by muzzleLightFadeSpeedBase per second and its renderer is
                    // disabled once alpha reaches zero.
                    if (muzzleFlash)
                    {
                        if (muzzleFlash.GetComponent<Renderer>().enabled)
                        {
                            if (muzzleFlashColor.a > 0f)
                            {
                                muzzleFlashColor.a -= muzzleLightFadeSpeedBase * Time.deltaTime;
                                muzzleFlash.GetComponent<Renderer>().material.SetColor("_TintColor", muzzleFlashColor);
                            }
                            else
                            {
                                muzzleFlash.GetComponent<Renderer>().enabled = false;
                            }
                        }
                    }

                    // The light holds its intensity of 8 for muzzleLightDelay seconds after a
                    // shot, then loses muzzleLightReduction per second: 8 at 100 per second is
                    // gone in 0.08 s.
                    if (muzzleLightObj)
                    {
                        if (muzzleLightObj.GetComponent<Light>().enabled)
                        {
                            if (muzzleLightObj.GetComponent<Light>().intensity > 0f)
                            {
                                if (shootStartTime + muzzleLightDelay < Time.time)
                                {
                                    muzzleLightObj.GetComponent<Light>().intensity -= muzzleLightReduction * Time.deltaTime;
                                }
                            }
                            else
                            {
                                muzzleLightObj.GetComponent<Light>().enabled = false;
                            }
                        }
                    }

                    // Manual reload needs the key, no reload already running, reserve ammo, a clip
                    // that is not full, the fire-rate wait over and fire not held.
                    if (Input.reloadPress && !Iron.reloading && ammo > 0 && bulletsLeft < bulletsPerClip && shootStartTime + fireRate < Time.time && !Input.fireHold)
                    {
                        canReload = true;
                        StartCoroutine("Reload");
                    }


                    // Bows fire on release: the charge time becomes arrowPower, capped at
                    // arrowMaxPower. Holding 1.2 s gives 1.2, and holding 5 s with the default cap
                    // gives 3. fireReloadBurst is cleared first so Fire's semi latch lets the
                    // arrow go.
                    if (id == WeaponID.Bow || id == WeaponID.Crossbow || id == WeaponID.FireBow || id == WeaponID.IceBow || id == WeaponID.PlasmaBow || id == WeaponID.SimpleCrossbow)
                    {
                        if (arrowTimer > 0f)
                        {
                            if (fireArrow && !Input.fireHold)
                            {
                                arrowPower = Mathf.Clamp(arrowTimer,0f,arrowMaxPower);
                                arrowTimer = 0f;
                                fireArrow = false;
                                fireReloadBurst = false;
                                Fire();
                                Debug.LogFormat("Fire Arrow......................................................................................{0}", Input.fireHold);
                            }
                        }
                    }

                    // Refreshed every frame so a projectile spawned outside FireOneShot has a
                    // current direction.
                    direction = GetBulletDir();

                    if (fireArrow)
                    {
                        arrowTimer += Time.deltaTime;
                    }

                    // The Input field shadows UnityEngine.Input, so the F key check needs the full
                    // name. Any of fire held, F pressed or an AI request counts as pulling the
                    // trigger.
                    if (Input.fireHold || UnityEngine.Input.GetKeyDown(KeyCode.F) || (aiFire && !hitOnce))
                    {
                        // Semi mode acts once per press. Bows start charging instead of shooting;
                        // other weapons fire at once.
                        if (semiAuto)
                        {
                            if (!fireReloadBurst)
                            {
                                if (id == WeaponID.Bow || id == WeaponID.Crossbow || id == WeaponID.FireBow || id == WeaponID.IceBow || id == WeaponID.PlasmaBow || id == WeaponID.SimpleCrossbow)
                                {
                                    fireArrow = true;
                                    Debug.LogFormat("FireOnHold......................................................................................{0}",Input.fireHold);
                                }
                                else
                                {
                                    Debug.LogFormat("Fire No arrow weapon");
                                    fireArrow = false;
                                    Fire();
                                }
                                
                                fireReloadBurst = true;
                            }
                        }
                        else
                        {
                            // Auto mode calls Fire every frame, and Fire's fireRate check sets the
                            // real rate.
                            if (!burstFire)
                            {
                                Fire();
                            }
                            else
                            {
                                // Burst mode only arms a burst here; the burst block below does
                                // the shooting.
                                if (!burst && !cantReFireBurst)
                                {
                                    burst = true;

                                    if(burstBulletsFired < burstShots)
                                    {
                                        cantReFireBurst = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Releasing the trigger re-arms both semi and burst.
                        fireReloadBurst = false;
                        cantReFireBurst = false;
                    }

                    // A burst is dropped if the gun stops being ready, reloads, switches, is
                    // lowered past 35% of the sprint clip or is still drawing. Otherwise Fire is
                    // retried every frame until burstShots rounds are counted: with 3 shots and
                    // fireRate 0.08, that is three shots over about 0.16 s.
                    if (burst)
                    {
                        if (!fireReset || Iron.reloading || weaponManager.switching || gameObject.GetComponent<Animation>()["RifleSprinting"].normalizedTime > 0.35f || readyStartTime + readyTime > Time.time)
                        {
                            burst = false;
                            burstBulletsFired = 0;
                        }

                        if (burstBulletsFired < burstShots)
                        {
                            Fire();
                        }
                        else if (!Input.fireHold)
                        {
                            burst = false;
                            burstBulletsFired = 0;
                        }
                    }

                    // shooting drops 0.4 s after the last shot.
                    if (shootStartTime + 0.4f < Time.time)
                    {
                        shooting = false;
                    }
                }
            }

            if (Time.smoothDeltaTime > 0f)
            {
                if (!unarmed)
                {
                    // Each axis eases toward its target with a 0.14 s smoothing time.
                    // SmoothDampAngle takes the short way across the 0/360 wrap.
                    gunAngles.x = Mathf.SmoothDampAngle(gunAngles.x, gunAnglesTarget.x, ref angularVelocity.x, 0.14f, Mathf.Infinity, Time.smoothDeltaTime);
                    gunAngles.y = Mathf.SmoothDampAngle(gunAngles.y, gunAnglesTarget.y, ref angularVelocity.y, 0.14f, Mathf.Infinity, Time.smoothDeltaTime);
                    gunAngles.z = Mathf.SmoothDampAngle(gunAngles.z, gunAnglesTarget.z, ref angularVelocity.z, 0.14f, Mathf.Infinity, Time.smoothDeltaTime);
                    myTransform.localEulerAngles = gunAngles;
                }
            }
        }
    }

    void MuzzleFlash()
    {
        // Underwater, the muzzle light and smoke are skipped and the flash takes the manager's
        // water color. The alpha is random between 0.4 and 0.5 and the roll random, so flashes
        // vary; Update fades it afterwards.
        if (muzzleFlash)
        {
            if (!FPSWalker.holdingBreath)
            {
                if (muzzleLightObj)
                {
                    muzzleLightObj.GetComponent<Light>().enabled = true;
                    muzzleLightObj.GetComponent<Light>().intensity = 8f;
                }

                if (muzzleSmokeParticles)
                {
                    MuzzleSmokeColor.a = muzzleSmokeAlpha;
                    muzzleSmokeParticles.GetComponent<Renderer>().material.SetColor("_TintColor", MuzzleSmokeColor);
                    muzzleSmokeParticles.transform.position = muzzleFlash.position;
                    muzzleSmokeParticles.Emit();
                }
            }

            if (!FPSWalker.holdingBreath)
            {
                muzzleFlashColor.r = 1f;
                muzzleFlashColor.g = 1f;
                muzzleFlashColor.b = 1f;
            }
            else
            {
                muzzleFlashColor.r = weaponManager.waterMuzzleFlashColor.r;
                muzzleFlashColor.g = weaponManager.waterMuzzleFlashColor.g;
                muzzleFlashColor.b = weaponManager.waterMuzzleFlashColor.b;
            }

            muzzleFlashColor.a = UnityEngine.Random.Range(0.4f, 0.5f);
            muzzleFlash.GetComponent<Renderer>().material.SetColor("_TintColor", muzzleFlashColor);
            muzzleFlash.localRotation = Quaternion.AngleAxis(UnityEngine.Random.value * 360f, Vector3.forward);
            muzzleFlash.GetComponent<Renderer>().enabled = true;
        }
    }

    IEnumerator SpawnShell()
    {
        // The optional delay lets the shell leave at the right point of the fire animation.
        if (shellEjectDelay > 0f)
        {
            yield return new WaitForSeconds(shellEjectDelay);
        }

        if (shellPrefabRB == null)
        {
            yield break;
        }

        // Two shells are spawned: a physics one and a mesh that ShellEjection moves along with it.
        // The physics prefab must carry ShellEjection, since its result is used unchecked.
        GameObject shell = Instantiate(shellPrefabRB, shellEjectPosition.position, shellEjectPosition.transform.rotation);
        GameObject shellLerp = Instantiate(shellPrefabMesh, shellEjectPosition.position, shellEjectPosition.transform.rotation);
        shellLerp.transform.localScale = shellScale;
        // Each axis is randomized within a band. shellSide 1 gives x from 0.7 to 1.1, shellUp 0.75
        // gives y from 0.45 to 0.825, and shellForward 0.1 gives z from 0.04 to 0.06, all in
        // weapon space.
        shellEjectDirection = new Vector3(shellSide * 0.7f + shellSide * 0.4f * UnityEngine.Random.value, shellUp * 0.6f + shellUp * 0.5f * UnityEngine.Random.value, shellForward * 0.4f + shellForward * 0.2f * UnityEngine.Random.value);

        if (shell.GetComponent<Rigidbody>())
        {
            shell.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(shellEjectDirection) * shellForce, ForceMode.Impulse);
        }

        ShellEjection shellEjection = shell.GetComponent<ShellEjection>();
        shellEjection.playerObj = player.gameObject;
        shellEjection.FPSPlayerComponent = player;
        shellEjection.lerpShell = shellLerp.transform;
        shellEjection.gunObj = transform.gameObject;
        // Parenting both shells to the weapon makes them move with it.
        shell.transform.parent = transform;
        shellLerp.transform.parent = transform;
    }

    void Fire()
    {
        // No shot with an empty clip, with a semi shot already spent this press, or during the
        // lastReload window after a shell reload.
        if (bulletsLeft <= 0 || (semiAuto && fireReloadBurst) || lastReload)
        {
            Debug.Log("Not firing 0---------------------------------------------");
            return;
        }

        // Enforces fire rate: with fireRate 0.1 and the last shot at 5.00 s, calls before 5.10 s
        // return here.
        if (shootStartTime + fireRate > Time.time)
        {
            Debug.Log("Not firing 1---------------------------------------------");
            return;
        }

        Debug.Log("Firing step A---------------------------------------------");

        // Underwater, weapons that cannot fire there, or that are lowered for swimming, click once
        // per press and set hitOnce so aiFire stops.
        if (FPSWalker.holdingBreath)
        {
            if (!fireableUnderwater || FPSWalker.lowerGunForSwim)
            {
                if (fireOnce)
                {
                    fireEmptyAudio.volume = 1f;
                    fireEmptyAudio.pitch = 1f;
                    fireEmptyAudio.clip = noammoSnd;
                    fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                    fireOnce = false;
                    hitOnce = true;
                }
                return;
            }
        }

        // Shooting is allowed for a magazine gun that is not reloading, for a shell gun with
        // rounds that is not reloading, or for a shell gun mid-reload once it holds at least twice
        // bulletsToReload and reloadTime has passed since the last shell.
        if (bulletsToReload == bulletsPerClip && !Iron.reloading || (!Iron.reloading && bulletsToReload != bulletsPerClip && bulletsLeft > 0 || Iron.reloading && bulletsToReload != bulletsPerClip && bulletsLeft >= bulletsToReload * 2f && shellReloadTime + reloadTime < Time.time))
        {
            if (fireReset && !weaponManager.switching)
            {
                if (!PistolSprintAnim)
                {
                    switchSprintDelay = 0.4f;
                }
                else
                {
                    switchSprintDelay = 0.2f;
                }

                // Firing restarts the shell count that FixedUpdate uses to decide on reload
                // interrupts.
                if (bulletsToReload != bulletsPerClip)
                {
                    bulletsReloaded = 0;
                }

                if (sprintStartTime + switchSprintDelay < Time.time && readyStartTime + readyTime < Time.time)
                {
                    Debug.Log("Firing step B---------------------------------------------");

                    // A shot stops any reload, whether it began by name here or in FixedUpdate or
                    // Update.
                    StartCoroutine("FireOneShot");
                    StopCoroutine("Reload");
                    Iron.reloading = false;
                    fireEmptyAudio.clip = null;

                    // Flash, shell ejection and the shot-string count apply only to guns;
                    // crossbows eject no shell.
                    if (meleeSwingDelay == 0f)
                    {
                        MuzzleFlash();

                        if (id != WeaponID.Crossbow)
                        {
                            StartCoroutine("SpawnShell");
                        }

                        multiBarrelSmokeShots++;
                    }

                    Debug.Log("Firing step C---------------------------------------------");
                    // The timestamp is nudged back by a twentieth of a frame so that, with
                    // fireRate equal to a multiple of the frame time, the next Fire() check of
                    // shootStartTime + fireRate is not lost to float rounding.
                    shootStartTime = Time.time - Time.deltaTime / 20f;
                    shooting = true;
                }
            }
        }
    }

    IEnumerator FireOneShot()
    {
        Debug.Log("Firing step C1---------------------------------------------");

        // fireReset is checked again because the coroutine starts one call after Fire's own check.
        if (fireReset)
        {
            Debug.Log("Firing step C2---------------------------------------------");
            fireAudio.clip = fireSnd;

            if (heldProjectileMesh != null)
            {
                StartCoroutine(HideProjectile());
            }

            // Slight random pitch, from 0.96 to 1 times time scale, so repeated shots do not sound
            // identical.
            fireAudio.pitch = UnityEngine.Random.Range(0.96f * Time.timeScale, 1f * Time.timeScale);
            fireAudio.PlayOneShot(fireAudio.clip, 0.9f / fireAudio.volume);
            hitCount = 0;

            // Guns and thrown weapons play their animation and kick, then spend one round per
            // trigger pull, however many projectiles follow.
            if (meleeSwingDelay == 0f || ThrowAnim)
            {
                if (!ThrowAnim)
                {
                    weaponMesh.GetComponent<Animation>().Rewind("Fire");
                    weaponMesh.GetComponent<Animation>()["Fire"].speed = fireAnimSpeed;
                    weaponMesh.GetComponent<Animation>().CrossFade("Fire", 0.35f, PlayMode.StopAll);
                }
                else
                {
                    UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraMeleeSwingRight");
                    UnityEngine.Camera.main.GetComponent<Animation>()["CameraMeleeSwingRight"].speed = 1.7f;
                    UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraMeleeSwingRight", 0.35f, PlayMode.StopAll);
                    weaponMesh.GetComponent<Animation>().Rewind("MeleeSwingRight");
                    
                    if (weaponMesh.GetComponent<Animation>()["MeleeSwingRight"])
                    {
                        weaponMesh.GetComponent<Animation>()["MeleeSwingRight"].speed = fireAnimSpeed;
                        weaponMesh.GetComponent<Animation>().CrossFade("MeleeSwingRight", 0.1f, PlayMode.StopAll);
                    }
                }

                ApplyKickup();

                bulletsLeft--;

                if (burstFire)
                {
                  burstBulletsFired++;
                }
            }
            else
            {
                // Melee alternates right and left swings. It spends no round and waits
                // meleeSwingDelay so damage lands mid-swing.
                if (oneSidedSwitch)
                {
                    UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraMeleeSwingRight");
                    UnityEngine.Camera.main.GetComponent<Animation>()["CameraMeleeSwingRight"].speed = 1.7f;
                    UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraMeleeSwingRight", 0.35f, PlayMode.StopAll);
                    weaponMesh.GetComponent<Animation>().Rewind("MeleeSwingRight");

                    weaponMesh.GetComponent<Animation>()["MeleeSwingRight"].speed = fireAnimSpeed;
                    weaponMesh.GetComponent<Animation>().CrossFade("MeleeSwingRight", 0.1f, PlayMode.StopAll);

                    if (!oneSided)
                    {
                        oneSidedSwitch = false;
                    }
                }
                else
                {
                    UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraMeleeSwingLeft");
                    UnityEngine.Camera.main.GetComponent<Animation>()["CameraMeleeSwingLeft"].speed = 1.6f;
                    UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraMeleeSwingLeft", 0.35f, PlayMode.StopAll);
                    weaponMesh.GetComponent<Animation>().Rewind("MeleeSwingLeft");

                    weaponMesh.GetComponent<Animation>()["MeleeSwingLeft"].speed = fireAnimSpeed;
                    weaponMesh.GetComponent<Animation>().CrossFade("MeleeSwingLeft", 0.1f, PlayMode.StopAll);

                    if (!oneSided)
                    {
                        oneSidedSwitch = true;
                    }
                }

                yield return new WaitForSeconds(meleeSwingDelay);
            }

            // One cast per projectile, each with its own spread direction from GetBulletDir.
            for (float i = 0; i < projectileCount; i++)
            {
                direction = GetBulletDir();
                Debug.Log("Firing step C3-------------------------------------------");
                if (shootsArrows)
                {
                   Debug.LogFormat("meeleSwimDelay: {0}, ThrowAnim: {1}", meleeSwingDelay, ThrowAnim);
                }

                RaycastHit rayHit;

                if (meleeSwingDelay == 0f || ThrowAnim)
                {
                    Debug.Log("Firing step C4---------------------------------------------");

                    Debug.DrawLine(mainCamTransform.position, mainCamTransform.position + direction * (range), Color.red, 5f );

                    Debug.Log("Firing step D---------------------------------------------");

                    // Rays start at the camera, not the muzzle, so hits match the crosshair.
                    if (Physics.Raycast(mainCamTransform.position, direction, out rayHit, range, (int)bulletMask))
                    {

                        ApplyDamage(rayHit, direction);
                        
                        // A Water hit casts a second ray from the surface with the water layer
                        // removed, so something beneath is also damaged.
                        if (rayHit.transform.tag == "Water")
                        {
                            if (Physics.Raycast(rayHit.point, direction, out rayHit, range, (int)ignoreBulletMask))
                            {
                                ApplyDamage(rayHit, direction);
                            }
                        }

                        // With a hit, the projectile is aimed at the hit point. With no hit, it
                        // goes to a point 50 units past range along the same direction.
                        if (projectileObj)
                        {
                            Debug.Log("Firing step E---------------------------------------------");
                            
                            FireProjectile(rayHit.point, direction);
                        }
                    }
                    else
                    {
                        Debug.Log("Firing step E1---------------------------------------------");
                        FireProjectile(mainCamTransform.position + direction * (range + 50f), direction);
                    }
                }
                else if (Physics.SphereCast(mainCamTransform.position, FPSController.radius / 3f, direction, out rayHit, range + range * FPSWalker.playerHeightMod / 2f, (int)bulletMask))
                {
                    ApplyDamage(rayHit, direction);
                }
                else if (Physics.Raycast(mainCamTransform.position, direction, out rayHit, range, (int)bulletMask))
                {
                    ApplyDamage(rayHit, direction);
                }
            }
        }
    }

    void FireProjectile(Vector3 Target, Vector3 Direction)
    {
        if (!projectileObj)
        {
            return;
        }

        // Runs as a coroutine, although the body below finishes within the same frame.
        StartCoroutine(_FireProjectile(Target, Direction));
    }

    IEnumerator _FireProjectile(Vector3 Target, Vector3 Direction)
    {
        Vector3 spawnPosition = new Vector3(projectilePointOfOrigin.transform.position.x, projectilePointOfOrigin.transform.position.y, projectilePointOfOrigin.transform.position.z);
        Vector3 hitPoint = Target;
        GameObject go = (GameObject)Instantiate(projectileObj, spawnPosition, Quaternion.identity);
        // The projectile faces the direction field, which FireOneShot set for this pellet just
        // before.
        go.transform.forward = direction;
        if (!go)
        {
          Debug.LogFormat("go not an object! going dark");
          yield break;
        }

            go.transform.position = spawnPosition;

            // Pushed along its own forward by arrowPower, and given an upward ConstantForce of
            // negativeGravity. Its ArrowController gets the damage and direction. The prefab needs
            // both a Rigidbody and an ArrowController.
            go.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0, arrowPower), ForceMode.Impulse);
            go.AddComponent<ConstantForce>();
            go.GetComponent<ArrowController>().damage = damage;
            go.GetComponent<ArrowController>().direction = direction;
            go.GetComponent<ArrowController>().mainCamTransform = mainCamTransform;
            go.GetComponent<ConstantForce>().force = new Vector3(0, negativeGravity, 0);

            // The impact effect appears at the target point straight away, not when the projectile
            // arrives.
            if (impactObj)
            {
                SpawnImpactObj(hitPoint);
            }
    }

    void SpawnImpactObj(Vector3 Position)
    {
        // Spawned at the given point and destroyed after impactDuration seconds.
        GameObject Obj = (GameObject)Instantiate(impactObj);
        Obj.transform.position = Position;
        StartCoroutine(SelfDestruct(Obj, impactDuration));
    }

    IEnumerator SelfDestruct(GameObject GO, float Duration)
    {
        yield return new WaitForSeconds(Duration);
        Destroy(GO);
    }
    private void ApplyDamage(RaycastHit hit, Vector3 direction)
    {
        // The push is divided by fixedDeltaTime times 100. At a 0.02 s step that divisor is 2, so
        // force 200 pushes with 100 times the direction.
        if (hit.rigidbody && hit.rigidbody.useGravity)
        {
            hit.rigidbody.AddForceAtPosition(force * direction / (Time.fixedDeltaTime * 100f), hit.point);
        }

        Debug.LogFormat("Checking hit layer: {0}", hit.collider.gameObject.layer);        

        // Damage routing by hit layer: layer 13 goes to CharacterDamage and Stats, 9 to AppleFall,
        // 29 to the HeadShot's enemy, and 30 to the first breakable, explosive or mine component
        // found.
        switch (hit.collider.gameObject.layer)
        {
            case 13:
                Debug.LogFormat("NPC case founded, actual weapon ID: {0}",weaponManager.activeWeapon.id);

                if (weaponManager.activeWeapon.id != WeaponID.Bow || weaponManager.activeWeapon.id != WeaponID.Crossbow || weaponManager.activeWeapon.id != WeaponID.FireBow || weaponManager.activeWeapon.id != WeaponID.IceBow || weaponManager.activeWeapon.id != WeaponID.PlasmaBow || weaponManager.activeWeapon.id != WeaponID.SimpleCrossbow)
                {
                    Debug.LogFormat("Applying damage to NPC");
                    // A target can take damage twice here, once through CharacterDamage and once
                    // through Stats, if it has both.
                    if (hit.collider.gameObject.GetComponent<CharacterDamage>())
                        hit.collider.gameObject.GetComponent<CharacterDamage>().ApplyDamage(damage, direction, mainCamTransform.position);

                    Stats HS = hit.collider.GetComponent<Stats>();
                    if (HS)
                        {
                            HS.Damage(damage, direction, mainCamTransform.position);
                        }
                    }    
                break;
            case 9:
                if (hit.collider.gameObject.GetComponent<AppleFall>())
                {
                    hit.collider.gameObject.GetComponent<AppleFall>().ApplyDamage(damage);
                }

                break;
            case 29:
                // With canDoHeadShot the HeadShot is told it was hit and its enemy takes
                // headshotDamage. Without it, the enemy takes normal damage. That branch reads the
                // HeadShot component without checking that one exists.
                if (canDoHeadShot && hit.collider.gameObject.GetComponent<HeadShot>() != null)
                {
                    Debug.Log("Damage");
                    hit.collider.gameObject.GetComponent<HeadShot>().Hit();
                    hit.collider.gameObject.GetComponent<HeadShot>().curEnemyDmg.Damage(headshotDamage, direction, mainCamTransform.position);
                }

                if (!canDoHeadShot)
                {
                    Stats HS = hit.collider.gameObject.GetComponent<HeadShot>().curEnemyDmg;
                    if (HS)
                    {
                        HS.Damage(damage, direction, mainCamTransform.position);
                    }

                    Debug.Log("headHit");
                }

                break;
            case 30:
                // Only the first of these components found on the object takes the damage.
                if (hit.collider.gameObject.GetComponent<BreakableObject>())
                {
                    hit.collider.gameObject.GetComponent<BreakableObject>().ApplyDamage(damage);
                }
                else if (hit.collider.gameObject.GetComponent<ExplosiveObject>())
                {
                    hit.collider.gameObject.GetComponent<ExplosiveObject>().Damage(damage);
                }
                else if (hit.collider.gameObject.GetComponent<MineExplosion>())
                {
                    hit.collider.gameObject.GetComponent<MineExplosion>().ApplyDamage(damage);
                }

                break;
            default:
                break;
        }

        // Tracers are drawn for guns only, not melee or arrows.
        if (meleeSwingDelay == 0f && !shootsArrows)
        {
            WpnEffects.BulletTracers(direction, muzzleFlash, FPSWalker.holdingBreath);
        }

        // Flesh gets impact effects on the first flesh hit of a shot only, and never bullet marks.
        // Other surfaces get both effects on every hit.
        if (hit.collider.gameObject.tag == "Flesh")
        {
            hitCount++;

            if (hitCount < 2)
            {
                WpnEffects.ImpactEffects(hit);
            }
        }
        else
        {
            WpnEffects.ImpactEffects(hit);
            WpnEffects.BulletMarks(hit);
        }
    }

    IEnumerator HideProjectile()
    {
        // The held projectile reappears after 90% of reloadTime, but only if reserve ammo remains.
        heldProjectileMesh.SetActive(false);
        yield return new WaitForSeconds(reloadTime * 0.9f);

        if (ammo > 0)
        {
            heldProjectileMesh.SetActive(true);
        }
    }

    IEnumerator Reload()
    {
        // A reload only starts after the level's first two seconds, when not sprinting fast (both
        // inputs at or under 0.75, or sprint cancelled), with the weapon shown and reserve ammo
        // left. Otherwise the coroutine ends with nothing changed.
        if (Time.timeSinceLevelLoad > 2f && (!FPSWalker.sprintActive || ((Mathf.Abs(inputX) <= 0.75f && Mathf.Abs(inputY) <= 0.75f || FPSWalker.cancelSprint) && !FPSWalker.hideWeapon)) && !FPSWalker.hideWeapon && ammo > 0)
        {
            player.zoomed = false;

            // Magazine reloads play one sound and animation. The camera clip is AK47 for pistol
            // and revolver types, MP5 for other types, and Pistol when PistolSprintAnim is set.
            if (bulletsToReload == bulletsPerClip)
            {
                fireAudio.volume = 1f;
                fireAudio.pitch = 1f * Time.timeScale;
                fireAudio.clip = reloadSnd;
                fireAudio.Play();

                if (!PistolSprintAnim)
                {
                    if (type == WeaponType.Pistols || type == WeaponType.Revolvers)
                    {
                        UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraReloadAK47");
                        UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadAK47"].speed = 1f;
                        UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraReloadAK47", 0.35f, PlayMode.StopAll);
                    }
                    else
                    {
                        UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraReloadMP5");
                        UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadMP5"].speed = 1f;
                        UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraReloadMP5", 0.35f, PlayMode.StopAll);
                    }
                }
                else
                {
                    UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraReloadPistol");
                    UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadPistol"].speed = 1f;
                    UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraReloadPistol", 0.35f, PlayMode.StopAll);
                }

                weaponMesh.GetComponent<Animation>().Rewind("Reload");
                weaponMesh.GetComponent<Animation>()["Reload"].speed = reloadAnimSpeed;
                weaponMesh.GetComponent<Animation>().CrossFade("Reload", 0.35f, PlayMode.StopAll);
            }

            // Marking the reload here lets FixedUpdate and Fire see it and cut it short. The semi
            // and burst latches reset so the first shot after reloading is not blocked.
            Iron.reloading = true;
            reloadStartTime = Time.time;
            fireReloadBurst = false;
            burstBulletsFired = 0;

            // Magazine reloads always wait reloadTime. Shell reloads skip the wait on the first
            // pass (bulletsReloaded is 0), so the first shell goes in at once.
            if (bulletsToReload != bulletsPerClip && bulletsReloaded > 0 || bulletsToReload == bulletsPerClip)
            { 
                yield return new WaitForSeconds(reloadTime);

                if (heldProjectileMesh != null)
                {
                    heldProjectileMesh.SetActive(true);
                }
            }

            clipMissingBullets = bulletsPerClip - bulletsLeft;

            // A clip of 30 holding 7 needs 23. With 40 in reserve that leaves 17 in reserve and 30
            // in the clip; with only 10 in reserve, the clip becomes 17 and reserve 0.
            if (bulletsToReload == bulletsPerClip)
            {
                Iron.reloading = false;

                if (ammo >= clipMissingBullets)
                {
                    ammo -= clipMissingBullets;
                    bulletsLeft = bulletsPerClip;
                }
                else
                {
                    bulletsLeft += ammo;
                    ammo = 0;
                }
            }
            else
            {
                // A shell pass loads up to bulletsToReload. Clip 8 holding 5 with bulletsToReload
                // 2: the first pass loads 2 (7/8), the next loads the last 1 (8/8). The shell
                // count still grows by 2 on that last pass.
                if (clipMissingBullets >= bulletsToReload)
                {
                    if (ammo >= bulletsToReload)
                    {
                        bulletsLeft += bulletsToReload;
                        ammo -= bulletsToReload;
                        bulletsReloaded += bulletsToReload;
                    }
                    else
                    {
                        bulletsLeft += ammo;
                        ammo = 0;
                    }
                }
                else
                {
                    if (ammo >= clipMissingBullets)
                    {
                        bulletsLeft += clipMissingBullets;
                        ammo -= clipMissingBullets;
                        bulletsReloaded += bulletsToReload;
                    }
                    else
                    {
                        bulletsLeft += ammo;
                        ammo = 0;
                    }
                }

                // clipMissingBullets was taken before this pass loaded, so the coroutine restarts
                // after the last shell too; that restart waits reloadTime and then ends with its
                // yield break once nothing is missing.
                if (clipMissingBullets > 0)
                {
                  // The next pass starts now but waits reloadTime because bulletsReloaded is above
                  // zero. This pass goes on to play its sound and animation.
                  StartCoroutine("Reload");
                }
                else
                {
                    Iron.reloading = false;
                    bulletsReloaded = 0;
                    yield break;
                }

                // While more than one pass of shells is still needed, the slower shell clip speed
                // is used. On the last pass the clip plays at normal speed, reloadLastStartTime
                // starts the lastReload block, and reloading is cleared.
                if (clipMissingBullets > bulletsToReload && ammo > 0)
                {
                    fireEmptyAudio.clip = reloadSnd;
                    weaponMesh.GetComponent<Animation>()["Reload"].speed = shellRldAnimSpeed;
                }
                else
                {
                    fireEmptyAudio.clip = reloadSnd;
                    weaponMesh.GetComponent<Animation>()["Reload"].speed = 1f;
                    reloadLastStartTime = Time.time;
                    Iron.reloading = false;
                }

                fireEmptyAudio.volume = 1f;
                fireEmptyAudio.pitch = UnityEngine.Random.Range(0.95f * Time.timeScale, 1f * Time.timeScale);
                fireEmptyAudio.PlayOneShot(fireEmptyAudio.clip, 1f / fireEmptyAudio.volume);
                weaponMesh.GetComponent<Animation>().Rewind("Reload");
                weaponMesh.GetComponent<Animation>().CrossFade("Reload", 0.35f, PlayMode.StopAll);
                Debug.Log(Format.Log("Reloading", true, UnityEngine.Color.blue));
                UnityEngine.Camera.main.GetComponent<Animation>().Rewind("CameraReloadSingle");
                UnityEngine.Camera.main.GetComponent<Animation>()["CameraReloadSingle"].speed = 1f;
                UnityEngine.Camera.main.GetComponent<Animation>().CrossFade("CameraReloadSingle", 0.35f, PlayMode.StopAll);
                // Fire waits reloadTime after this time before a mid-reload shot.
                shellReloadTime = Time.time;
            }
        }
    }

    void ApplyKickup()
    {
        // Posture scales the kick: zoomed or prone guns use kickUp and kickSide as set, standing
        // or still-crouched weapons use 1.75 times, and crouch-moving uses 2.75 times. Standing
        // with kickUp 7 gives 12.25, so upAmount is random from 18.4 to 24.5.
        float recoilFactor = 1.2f;

        if ((player.zoomed || FPSWalker.prone) && meleeSwingDelay == 0f)
        {
            kickUpAmount = kickUp;
            kickSideAmount = kickSide;
        }
        else if (!FPSWalker.crouched || (FPSWalker.crouched && Mathf.Abs(inputX) == 0f && Mathf.Abs(inputY) == 0f))
        {
            kickUpAmount = kickUp * 1.75f;
            kickSideAmount = kickSide * 1.75f;
        }
        else
        {
            kickUpAmount = kickUp * 2.75f;
            kickSideAmount = kickSide * 2.75f;
        }

        float sideAmount = UnityEngine.Random.Range(-kickSideAmount * 2f, kickSideAmount * 2f);
        float upAmount = UnityEngine.Random.Range(kickUpAmount * 1.5f, kickUpAmount * 2f);
        // The kick is taken off the camera's current local angles, and the camera moves 10% of the
        // way toward it at once.
        kickRotation = Quaternion.Euler(mainCamTransform.localRotation.eulerAngles - new Vector3(upAmount, sideAmount, 0f));
        mainCamTransform.localRotation = Quaternion.Slerp(mainCamTransform.localRotation, kickRotation, 0.1f);

        // With recoil increase, a string past shotsBeforeRecoil scales view climb by (shots -
        // shotsBeforeRecoil + 1) raised to 1.2 / viewKickIncrease. Seven shots with
        // shotsBeforeRecoil 4 and viewKickIncrease 1.75 give 4^0.686, about 2.59. Prone uses 0.5.
        if (useRecoilIncrease)
        {
            if (multiBarrelSmokeShots > shotsBeforeRecoil && !FPSWalker.prone)
            {
                recoilFactor = Mathf.Pow(multiBarrelSmokeShots - (shotsBeforeRecoil - 1), recoilFactor / viewKickIncrease);
            }
            else if (!FPSWalker.prone)
            {
                recoilFactor = 1.2f;
            }
            else
            {
                recoilFactor = 0.5f;
            }

            // View climb adds to both look components. For example, upAmount 20, viewClimbUp 1 and
            // factor 2.59 add about 1.08 to recoilY.
            if (useViewClimb)
            {
                if (viewClimbUp > 0f)
                {
                    MouseLook.recoilY += upAmount / 8f * viewClimbUp * (recoilFactor / 6f);
                    MouseLookAim.recoilY += upAmount / 8f * viewClimbUp * (recoilFactor / 6f);
                }

                if (viewClimbSide > 0f || viewClimbRight > 0f)
                {
                    MouseLook.recoilX += (sideAmount / 4f * viewClimbSide + viewClimbRight) * (recoilFactor / 2f);
                    MouseLookAim.recoilX += (sideAmount / 4f * viewClimbSide + viewClimbRight) * (recoilFactor / 2f);
                }
            }
        }
        else if (useViewClimb)
        {
            // Without recoil increase, the climb is unscaled: upAmount 20 with viewClimbUp 1 adds
            // 2.5 to recoilY.
            if (viewClimbUp > 0f)
            {
                MouseLook.recoilY += upAmount / 8f * viewClimbUp;
                MouseLookAim.recoilY += upAmount / 8f * viewClimbUp;
            }

            if (viewClimbSide > 0f || viewClimbRight > 0f)
            {
                MouseLook.recoilX += sideAmount / 4f * viewClimbSide + viewClimbRight;
                MouseLookAim.recoilX += sideAmount / 4f * viewClimbSide + viewClimbRight;
            }
        }
    }

    Vector3 GetBulletDir()
    {
        // Basic idea of spread!

        float crouchFactor = 1f;
        // The spread base depends on mode: zoomed guns use a fifth of shotSpread for selectable
        // semi and a third otherwise, unzoomed selectable semi uses half, and everything else the
        // full value. Crouching multiplies the result by 0.75.
        float recoilFactor = 1.2f;

        if (FPSWalker.crouched)
        {
            crouchFactor = 0.75f;
        }
        else
        {
            crouchFactor = 1f;
        }

        if (player.zoomed && meleeSwingDelay == 0f)
        {
            if (fireModeSelectable && semiAuto)
            {
                currentSpread = (shotSpread / 5f) * crouchFactor;
            }
            else
            {
                currentSpread = (shotSpread / 3f) * crouchFactor;
            }
        }
        else if (fireModeSelectable && semiAuto)
        {
            currentSpread = (shotSpread / 2f) * crouchFactor;
        }
        else
        {
            currentSpread = shotSpread * crouchFactor;
        }

        // With recoil increase, spread grows by (shots - shotsBeforeRecoil + 1) raised to 1.2 /
        // aimDirRecoilIncrease. Seven shots with a threshold of 4 and an increase of 2 give 4^0.6,
        // about 2.30. Shorter strings use 1.2, and without recoil increase the factor is 1.
        if (useRecoilIncrease)
        {
            if (multiBarrelSmokeShots > shotsBeforeRecoil)
            {
                recoilFactor = Mathf.Pow(multiBarrelSmokeShots - (shotsBeforeRecoil - 1), recoilFactor / aimDirRecoilIncrease);
            }
            else
            {
                recoilFactor = 1.2f;
            }
        }
        else
        {
            recoilFactor = 1f;
        }

        // Side and up offsets are uniform within plus or minus spread times factor, with forward
        // fixed at 1 in weapon space. shotSpread 0.1 with factor 1 tilts a shot up to about 5.7
        // degrees per axis.
        float sideAmount = (1f - 2f * UnityEngine.Random.value) * currentSpread * recoilFactor;
        float upAmount = (1f - 2f * UnityEngine.Random.value) * currentSpread * recoilFactor;
        float forwardAmount = 1f;

        return myTransform.TransformDirection(new Vector3(sideAmount, upAmount, forwardAmount));
    }

    private void applyStats()
    {
        // Without a stats asset, the serialized values are kept. Otherwise the values GetValues
        // builds from the current values and attachments replace them.
        if (null == stats)
        {
            return;
        }

        values = stats.GetValues(values, attachmentManager);
    }

    // Allow the grabbing of weapon ID via the ContextMenu
    [ContextMenu("Set ID")]
    void SetID()
    {
        // Editor menu action. The object's name is lowercased and compared with each lowercased
        // WeaponID name, matching on equality or when the id name contains it. Later matches
        // overwrite earlier ones, so the last match in enum order wins; a short name like "bow"
        // can pick any id containing it. With no match, id is unchanged.
        Array weaponIDs = Enum.GetValues(typeof(WeaponID));

        string weaponIDAsString = string.Empty;
        string lowerCorrectedName = string.Empty;

        for (int i = 0; i < weaponIDs.Length; i++)
        {
            weaponIDAsString = weaponIDs.GetValue(i).ToString();
            weaponIDAsString = weaponIDAsString.ToLower();

            lowerCorrectedName = name.ToLower();

            if (lowerCorrectedName.Equals(weaponIDAsString) || weaponIDAsString.Contains(lowerCorrectedName))
            {
                id = (WeaponID)weaponIDs.GetValue(i);
            }
        }
    }

    /// <summary>
    /// Serializable so Unity saves it on the component. It is a value type, so the operators below
    /// work on copies.
    /// </summary>
    [Serializable]
    public struct Values
    {
        public int damage;
        public float fireRate;
        public float range;
        public float fov;

        public Values(int damage, float fireRate, float range, float fov)
        {
            this.damage = damage;
            this.fireRate = fireRate;
            this.range = range;
            this.fov = fov;
        }

        /// <summary>
        /// Adds damage and range and subtracts fireRate, since fireRate is the wait between shots
        /// and a bonus shortens it; fov is left alone. (10, 0.1, 50, 60) + (5, 0.02, 10, 0) gives
        /// (15, 0.08, 60, 60).
        /// </summary>
        public static Values operator +(Values left, Values right)
        {
            left.damage += right.damage;
            left.fireRate -= right.fireRate;
            left.range += right.range;

            return left;
        }

        /// <summary>
        /// The inverse of +: it takes away damage and range and adds fireRate back, again leaving
        /// fov unchanged.
        /// </summary>
        public static Values operator -(Values left, Values right)
        {
            left.damage -= right.damage;
            left.fireRate += right.fireRate;
            left.range -= right.range;

            return left;
        }
    }
}
