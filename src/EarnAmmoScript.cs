using UnityEngine;

/// <summary>
/// The earn-ammo button the HUD shows when the active weapon is out of ammo. RewardAmmo gives the
/// active weapon clips of ammo (up to its maxAmmo) and hides the button.
/// </summary>
public class EarnAmmoScript : MonoBehaviour
{
    public int rewardClips = 3;

    public void RewardAmmo()
    {
        PlayerWeapons weapons = Locator.Get<PlayerWeapons>();
        if (!weapons || !weapons.activeWeapon)
        {
            return;
        }

        Weapon weapon = weapons.activeWeapon;
        weapon.ammo = Mathf.Min(weapon.ammo + weapon.bulletsPerClip * rewardClips, weapon.maxAmmo);
        gameObject.SetActive(false);
    }
}
