using System.Collections;
using UnityEngine;

/// <summary>
/// The player's weapons, one active at a time. Its object holds two AudioSources the weapons
/// play through: [0] shots and reloads, [1] empty clicks and ready sounds.
/// </summary>
public class PlayerWeapons : MonoBehaviour
{
    // Filled on first use with the Weapons under this object, inactive ones too.
    private Weapon[] weaponOrder;

    // Tint of the muzzle flash under water.
    public Color waterMuzzleFlashColor = new Color(0.5f, 0.7f, 1f, 1f);

    // True from a SelectWeapon until the new weapon's readyTime has passed; weapons hold fire.
    [HideInInspector] public bool switching;
    [HideInInspector] public Weapon activeWeapon;
    [HideInInspector] public WeaponID currentWeaponID;

    // When the active weapon last went into or out of its sprint pose.
    [HideInInspector] public float sprintSwitchTime;

    private Weapon[] Weapons
    {
        get
        {
            if (weaponOrder == null || weaponOrder.Length == 0)
            {
                weaponOrder = GetComponentsInChildren<Weapon>(true);
            }

            return weaponOrder;
        }
    }

    public int Count
    {
        get { return Weapons.Length; }
    }

    public Weapon this[int index]
    {
        get { return Weapons[index]; }
    }

    /// <summary>
    /// Starts with the weapon marked startedWeapon, else the first active one, else the first.
    /// </summary>
    void Start()
    {
        Weapon first = null;
        foreach (Weapon weapon in Weapons)
        {
            if (weapon.startedWeapon)
            {
                first = weapon;
                break;
            }

            if (!first || weapon.gameObject.activeSelf && !first.gameObject.activeSelf)
            {
                first = weapon;
            }
        }

        if (first)
        {
            Activate(first);
        }
    }

    /// <summary>
    /// Makes the weapon with that id the active one and deactivates the others. An id no weapon
    /// has changes nothing.
    /// </summary>
    public void SelectWeapon(WeaponID id)
    {
        foreach (Weapon weapon in Weapons)
        {
            if (weapon && weapon.id == id)
            {
                StopAllCoroutines();
                switching = true;
                Activate(weapon);
                StartCoroutine(FinishSwitch());
                return;
            }
        }
    }

    void Activate(Weapon chosen)
    {
        foreach (Weapon weapon in Weapons)
        {
            if (weapon && weapon != chosen)
            {
                weapon.gameObject.SetActive(false);
            }
        }

        activeWeapon = chosen;
        currentWeaponID = chosen.id;
        chosen.gameObject.SetActive(true);
    }

    IEnumerator FinishSwitch()
    {
        yield return new WaitForSeconds(activeWeapon.readyTime);
        switching = false;
    }
}
