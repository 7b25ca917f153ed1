using UnityEngine;

public static class TransformExtension
{
    public static void Set(this Transform transform, TransformProxy proxy)
    {
        transform.localPosition = proxy.localPosition;
        transform.localRotation = proxy.localRotation;
        transform.localScale = proxy.localScale;
    }

    /// <summary>
    /// Compares the same three local values that Set copies; returns false for a null target.
    /// </summary>
    public static bool Matches(this Transform subject, Transform target)
    {
        if (target == null)
        {
            return false;
        }
        return new TransformProxy(subject).Equals(new TransformProxy(target));
    }
}
