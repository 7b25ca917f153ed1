using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Names an asset (a prefab, a texture, ...) by name and type, so JSON can hold it. Two references
/// are equal when both match.
/// </summary>
[Serializable]
public class AssetReference
{
    public string name;
    public string type;
    UnityEngine.Object asset;

    public AssetReference()
    {
    }

    /// <summary>
    /// A null asset gives a reference that names nothing and resolves to null.
    /// </summary>
    public AssetReference(UnityEngine.Object asset)
    {
        this.asset = asset;
        if (asset != null)
        {
            name = asset.name;
            type = asset.GetType().FullName;
        }
    }

    /// <summary>
    /// The object it was made from while that lives, else the first loaded object (inactive ones
    /// included) of that name and type, else null.
    /// </summary>
    public T As<T>() where T : UnityEngine.Object
    {
        if (asset == null && name != null)
        {
            asset = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(o => o.name == name && o.GetType().FullName == type);
        }
        return asset as T;
    }

    public override bool Equals(object obj)
    {
        AssetReference other = obj as AssetReference;
        return other != null && name == other.name && type == other.type;
    }

    public override int GetHashCode()
    {
        return name == null ? 0 : name.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("{0} '{1}'", type, name);
    }
}
