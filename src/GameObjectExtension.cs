using System.Linq;
using UnityEngine;

public static class GameObjectExtension
{
    /// <summary>
    /// The TypeName of each component, in GetComponents order.
    /// </summary>
    public static string[] GetComponentNames(this GameObject gameObject)
    {
        return gameObject.GetComponents<Component>().Select(c => c.TypeName()).ToArray();
    }

    /// <summary>
    /// The type's full name less "UnityEngine.": UnityEngine.AI.NavMeshAgent gives "AI.NavMeshAgent",
    /// a class of this game gives its plain name.
    /// </summary>
    public static string TypeName(this Component component)
    {
        const string engine = "UnityEngine.";
        string fullName = component.GetType().FullName;
        return fullName.StartsWith(engine) ? fullName.Substring(engine.Length) : fullName;
    }
}
