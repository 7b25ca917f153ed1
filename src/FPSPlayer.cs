using System.Collections;
using UnityEngine;

/// <summary>
/// The player's health and armor, and the hub other scripts reach the player's parts through.
/// Each part is found on first use under the player, else anywhere in the scene.
/// </summary>
public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100f;
    public float maximumHitPoints = 100f;

    // Armor, set by armor pickups.
    public float armorVar = 1f;
    public bool isArmored;
    public float armorPoints;
    public float maximumArmorPoints;
    public GameObject helmetArmor;
    public GameObject helmetSuit;

    [HideInInspector] public bool zoomed;

    private FPSRigidBodyWalker m_Walker;
    private Ironsights m_Ironsights;
    private PlayerWeapons m_Weapons;
    private InputControl m_Input;
    private SmoothMouseLook m_MouseLook;
    private WeaponEffects m_WeaponEffects;
    private Vector3 m_StartPosition;
    private float m_InvincibleUntil;

    public FPSRigidBodyWalker FPSWalkerComponent { get { return Find(ref m_Walker); } }
    public Ironsights IronsightsComponent { get { return Find(ref m_Ironsights); } }
    public PlayerWeapons weaponManager { get { return Find(ref m_Weapons); } }
    public InputControl InputComponent { get { return Find(ref m_Input); } }
    public SmoothMouseLook MouseLookComponent { get { return Find(ref m_MouseLook); } }
    public WeaponEffects WeaponEffectsComponent { get { return Find(ref m_WeaponEffects); } }

    T Find<T>(ref T part) where T : Component
    {
        if (!part)
        {
            part = GetComponentInChildren<T>(true);
        }

        if (!part)
        {
            part = FindObjectOfType<T>();
        }

        return part;
    }

    void Start()
    {
        m_StartPosition = transform.position;
    }

    /// <summary>
    /// Heals by amount, never above maximumHitPoints.
    /// </summary>
    public void HealPlayer(float amount)
    {
        hitPoints = Mathf.Min(hitPoints + amount, maximumHitPoints);
    }

    /// <summary>
    /// Puts the player back where the level started it, at rest.
    /// </summary>
    public void ReturnToStart()
    {
        transform.position = m_StartPosition;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body)
        {
            body.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Death stops looking and moving; a revive gives both back.
    /// </summary>
    void Die()
    {
        hitPoints = 0f;
        zoomed = false;
        SetControl(false);
    }

    public void ReenableCamera()
    {
        SetControl(true);
    }

    void SetControl(bool on)
    {
        if (MouseLookComponent)
        {
            MouseLookComponent.enabled = on;
        }

        if (FPSWalkerComponent)
        {
            FPSWalkerComponent.enabled = on;
        }
    }

    /// <summary>
    /// Shows the invulnerability panel for the given seconds. A later call with a longer time
    /// extends it.
    /// </summary>
    public void setInvencibilityTimer(float seconds)
    {
        m_InvincibleUntil = Mathf.Max(m_InvincibleUntil, Time.time + seconds);
        StartCoroutine(Invincible());
    }

    IEnumerator Invincible()
    {
        UIManager ui = Locator.Get<UIManager>();
        if (ui)
        {
            ui.SetInvulnerabilityPanelStatus(true);
        }

        while (Time.time < m_InvincibleUntil)
        {
            yield return null;
        }

        if (ui)
        {
            ui.SetInvulnerabilityPanelStatus(false);
        }
    }
}
