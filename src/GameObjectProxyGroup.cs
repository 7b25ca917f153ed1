using System;
using System.Linq;

/// <summary>
/// A set of GameObject proxies, such as the game's prefabs.
/// </summary>
[Serializable]
public class GameObjectProxyGroup
{
    public GameObjectProxy[] gameObjects = new GameObjectProxy[0];

    /// <summary>
    /// Every object's references in order; duplicates are kept.
    /// </summary>
    public AssetReference[] GetAllAssetReferences()
    {
        return gameObjects.SelectMany(go => go.GetAllAssetReferences()).ToArray();
    }
}
