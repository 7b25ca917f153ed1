using System;
using UnityEngine;

/// <summary>
/// Serializable copy of a transform's local position, rotation and scale.
/// </summary>
[Serializable]
public class TransformProxy : ComponentProxy
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public TransformProxy()
    {
    }

    public TransformProxy(Transform transform)
    {
        CopyComponentValuesIntoProxy(transform);
    }

    /// <summary>
    /// Throws InvalidCastException when c is not a Transform.
    /// </summary>
    public override Component CopyComponentValuesIntoProxy(Component c)
    {
        Transform transform = (Transform)c;
        localPosition = transform.localPosition;
        localRotation = transform.localRotation;
        localScale = transform.localScale;
        return transform;
    }

    public override Component PasteProxyValuesIntoComponent(Component c)
    {
        Transform transform = (Transform)c;
        transform.Set(this);
        return transform;
    }

    /// <summary>
    /// Compared with the engine's vector and quaternion ==, which allow for float rounding.
    /// </summary>
    public bool Equals(TransformProxy other)
    {
        if (other == null)
        {
            return false;
        }
        return localPosition == other.localPosition && localRotation == other.localRotation && localScale == other.localScale;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TransformProxy);
    }

    public override int GetHashCode()
    {
        return localPosition.GetHashCode();
    }
}
