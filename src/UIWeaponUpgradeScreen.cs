using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upgrade screen beside the weapon carousel; it names the weapon the carousel has selected.
/// </summary>
public class UIWeaponUpgradeScreen : MonoBehaviour
{
    public Text m_WeaponName;

    public void UpdateSelectedWeapon(UIWeapon weapon)
    {
        m_WeaponName.text = weapon ? weapon.gameObject.name : string.Empty;
    }
}
