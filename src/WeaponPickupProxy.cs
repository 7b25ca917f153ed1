/*
 * Mirrors the two settings of a WeaponPickup, the weapon number and whether the pickup is removed
 * on use, so they can be copied out of one component and pasted into another, and compares two
 * proxies by those same two values.
 */
using System;

public class WeaponPickupProxy : ComponentProxy
{
    public int weaponNumber;

    public bool removeOnUse;
    
    public override UnityEngine.Component CopyComponentValuesIntoProxy(UnityEngine.Component c)
    {
        // The cast throws InvalidCastException when c is not a WeaponPickup, and the same holds in
        // PasteProxyValuesIntoComponent.
        WeaponPickup pickup = (WeaponPickup)c;
        this.weaponNumber = pickup.weaponNumber;
        this.removeOnUse = pickup.removeOnUse;
        return pickup;
    }

    public override UnityEngine.Component PasteProxyValuesIntoComponent(UnityEngine.Component c)
    {
        WeaponPickup pickup = (WeaponPickup)c;
        pickup.weaponNumber = this.weaponNumber;
        pickup.removeOnUse = this.removeOnUse;
        return pickup;
    }

    public bool Equals(WeaponPickupProxy other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        return this.weaponNumber.Equals(other.weaponNumber) && this.removeOnUse.Equals(other.removeOnUse);
    }

    public override bool Equals(object obj)
    {
        // A non-proxy argument becomes null through "as", which the typed overload answers with
        // false.
        return Equals(obj as WeaponPickupProxy);
    }
}
