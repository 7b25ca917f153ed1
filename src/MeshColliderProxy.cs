using System;
using UnityEngine;

/// <summary>
/// Class serializes MeshCollider object to be usable outside of unity.
/// Holds the value for whether the MeshColliders is a convex or not. And
/// whether the collider is set to a trigger or not.  
/// </summary>
public class MeshColliderProxy : ComponentProxy
{
    public bool convex;
    public bool isTrigger;

    /// <summary>
    /// Copies the Component job values into the proxy.
    /// </summary>
    /// <param name="c">The component that will be caste to a MeshCollider.</param>
    public override Component CopyComponentValuesIntoProxy(Component c)
    {
        // The explicit cast throws InvalidCastException when c is not a MeshCollider.
        var mc = (MeshCollider) c;
        convex = mc.convex;
        isTrigger = mc.isTrigger;
        return mc;
    }

    /// <summary>
    /// Applies the proxy job values to the component.
    /// </summary>
    /// <param name="c">The component that will be caste to a MeshCollider.</param>
    public override Component PasteProxyValuesIntoComponent(Component c)
    {
        var mc = (MeshCollider) c;
        mc.convex = convex;
        mc.isTrigger = isTrigger;
        return mc;
    }

    /// <param name="other">The other MeshColliderProxy to compare.</param>
    public bool Equals(MeshColliderProxy other)
    {
        if (other == null) return false;
        // Two proxies are equal when both flags match, whichever colliders they came from.
        return convex.Equals(other.convex) && isTrigger.Equals(other.isTrigger);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as MeshColliderProxy);
    }

}
