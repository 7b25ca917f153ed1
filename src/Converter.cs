using System.Linq;
using UnityEngine;

/// <summary>
/// Updates proxies saved by an older engine to match today's prefabs.
/// </summary>
public static class Converter
{
    /// <summary>
    /// Returns null when no update is needed or none helps. Unity 5.6 moved NavMeshAgent into
    /// UnityEngine.AI, so a proxy whose names differ from the prefab's only between "NavMeshAgent"
    /// and "AI.NavMeshAgent" gives a copy carrying the prefab's names.
    /// </summary>
    public static GameObjectProxy UpdateIfNeeded(GameObjectProxy proxy, GameObject prefab)
    {
        string[] proxied = proxy.GetComponentNames();
        string[] actual = prefab.GetComponentNames();
        if (proxied.Length != actual.Length || proxied.SequenceEqual(actual))
        {
            return null;
        }
        for (int i = 0; i < proxied.Length; i++)
        {
            if (proxied[i] != actual[i] && !(IsAgent(proxied[i]) && IsAgent(actual[i])))
            {
                return null;
            }
        }
        GameObjectProxy updated = new GameObjectProxy();
        updated.name = proxy.name;
        updated.prefabDetails = proxy.prefabDetails;
        updated.components = proxy.components.Select((c, i) => new ComponentDetails { name = actual[i], proxy = c.proxy, ignored = c.ignored }).ToArray();
        return updated;
    }

    static bool IsAgent(string componentName)
    {
        return componentName == "NavMeshAgent" || componentName == "AI.NavMeshAgent";
    }
}
