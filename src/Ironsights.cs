using UnityEngine;

/// <summary>
/// The weapon pose: while climbMove is below zero the weapons are lowered by that much, easing
/// back when it returns to zero. reloading is set by the weapon for as long as a reload runs.
/// </summary>
public class Ironsights : MonoBehaviour
{
    [HideInInspector] public bool reloading;
    [HideInInspector] public float climbMove;

    private SmoothMouseLook m_AimingMouseLook;
    private Transform m_Weapons;
    private Vector3 m_WeaponsPosition;

    /// <summary>
    /// The mouse look used while aiming; its recoil climbs with the normal one's. It is the first
    /// SmoothMouseLook under this object, else in the scene.
    /// </summary>
    public SmoothMouseLook AimingSmoothMouseLookComponent
    {
        get
        {
            if (!m_AimingMouseLook)
            {
                m_AimingMouseLook = GetComponentInChildren<SmoothMouseLook>(true);
            }

            if (!m_AimingMouseLook)
            {
                m_AimingMouseLook = FindObjectOfType<SmoothMouseLook>();
            }

            return m_AimingMouseLook;
        }
    }

    void Start()
    {
        PlayerWeapons weapons = Locator.Get<PlayerWeapons>();
        if (weapons)
        {
            m_Weapons = weapons.transform;
            m_WeaponsPosition = m_Weapons.localPosition;
        }
    }

    void Update()
    {
        if (m_Weapons)
        {
            m_Weapons.localPosition = Vector3.Lerp(m_Weapons.localPosition, m_WeaponsPosition + Vector3.up * climbMove, Time.deltaTime * 8f);
        }
    }
}
