using UnityEngine;

/// <summary>
/// Class serializes MeshRenderer object to be usable outside of unity.
/// </summary>
public class MeshRendererProxy : ComponentProxy
{
    public bool receiveShadows;
    public bool useLightProbes;

    /// <summary>
    /// Copies the Component job values into the proxy.
    /// </summary>
    /// <param name="c">The component that will be caste to a MeshRenderer.</param>
    public override Component CopyComponentValuesIntoProxy(Component c)
    {
        // The explicit cast throws InvalidCastException when c is not a MeshRenderer.
        var mr = (MeshRenderer) c;
        receiveShadows = mr.receiveShadows;
        useLightProbes = mr.useLightProbes;
        return c;
    }

    /// <summary>
    /// Applies the proxy job values to the component.
    /// </summary>
    /// <param name="c">The component that will be caste to a MeshRenderer.</param>
    public override Component PasteProxyValuesIntoComponent(Component c)
    {
        var mr = (MeshRenderer)c;
        mr.receiveShadows = receiveShadows;
        mr.useLightProbes = useLightProbes;
        return c;
    }

        /// <summary>
        /// Only the two copied flags take part, so renderers that differ in anything else still
        /// compare equal.
        /// </summary>
        public bool Equals(MeshRendererProxy other)
        {
            if (other == null) return false;
            return receiveShadows.Equals(other.receiveShadows) && useLightProbes.Equals(other.useLightProbes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MeshRendererProxy);
        }
}
