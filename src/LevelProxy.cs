using System;
using System.Linq;

/// <summary>
/// The objects placed in one level.
/// </summary>
[Serializable]
public class LevelProxy : GameObjectProxyGroup
{
    /// <summary>
    /// The prefab name of each placed object, in order, repeats included.
    /// </summary>
    public string[] GetPrefabReferences()
    {
        return gameObjects.Select(go => go.prefabDetails.prefabName).ToArray();
    }
}
