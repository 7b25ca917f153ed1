using UnityEngine;

/// <summary>
/// A weapon lying in the level: which weapon it gives and whether it goes once taken.
/// </summary>
public class WeaponPickup : MonoBehaviour
{
    public int weaponNumber;
    public bool removeOnUse;
}
