using UnityEngine;

/// <summary>
/// Class serializes MeshFilter object to be usable outside of unity.
/// </summary>
public class MeshFilterProxy : ComponentProxy
    {
        public Mesh mesh;

        /// <summary>
        /// Copies the Component job values into the proxy.
        /// </summary>
        /// <param name="c">The component that will be caste to a MeshFilter.</param>
        public override Component CopyComponentValuesIntoProxy(Component c)
        {
            // The explicit cast throws InvalidCastException when c is not a MeshFilter.
            var mf = (MeshFilter) c;
            // Reading mf.mesh gives this filter its own mesh instance, not the shared asset.
            // Proxies taken from different filters therefore hold different Mesh objects.
            mesh = mf.mesh;
            return c;
        }

        /// <summary>
        /// Applies the proxy job values to the component.
        /// </summary>
        /// <param name="c">The component that will be caste to a MeshFilter.</param>
        public override Component PasteProxyValuesIntoComponent(Component c)
        {
            var mf = (MeshFilter)c;
            mf.mesh = mesh;
            return c;
        }

        public bool Equals(MeshFilterProxy other)
        {
            if (other == null) return false;
            // Mesh equality is the UnityEngine.Object equality, so two proxies match only when
            // they hold the same mesh instance.
            return mesh == other.mesh;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MeshFilterProxy);
        }
}
