using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One component of a GameObjectProxy: its type name (Component.TypeName), the proxy holding its
/// values (null when no proxy class exists for it), and whether a paste keeps the prefab's values.
/// </summary>
[Serializable]
public class ComponentDetails
{
    public string name;
    public ComponentProxy proxy;
    public bool ignored;

    public ComponentDetails()
    {
    }

    /// <summary>
    /// The name is the proxy's class name less "Proxy", so a TransformProxy gives "Transform".
    /// </summary>
    public ComponentDetails(ComponentProxy proxy)
    {
        this.proxy = proxy;
        string proxyName = proxy.GetType().Name;
        name = proxyName.EndsWith("Proxy") ? proxyName.Substring(0, proxyName.Length - "Proxy".Length) : proxyName;
    }

    /// <summary>
    /// Copies the component into a new proxy of the class named after it plus "Proxy". A component
    /// named in keepPrefabValues, or one without a proxy class, is marked ignored: a paste leaves
    /// the prefab's values.
    /// </summary>
    public ComponentDetails(Component component, string[] keepPrefabValues)
    {
        name = component.TypeName();
        Type proxyType = typeof(ComponentProxy).Assembly.GetType(component.GetType().Name + "Proxy");
        if (proxyType != null && proxyType.IsSubclassOf(typeof(ComponentProxy)))
        {
            proxy = (ComponentProxy)Activator.CreateInstance(proxyType);
            proxy.CopyComponentValuesIntoProxy(component);
        }
        ignored = proxy == null || keepPrefabValues.Contains(name);
    }

    /// <summary>
    /// Equal when the names match and the proxies are equal (or both null). ignored says how a
    /// paste treats the component, not what it holds, so it takes no part.
    /// </summary>
    public override bool Equals(object obj)
    {
        ComponentDetails other = obj as ComponentDetails;
        return other != null && name == other.name && Equals(proxy, other.proxy);
    }

    public override int GetHashCode()
    {
        return name == null ? 0 : name.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("{0}{1}: {2}", name, ignored ? " (prefab's values kept)" : "", proxy);
    }
}
