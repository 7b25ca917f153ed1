using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Service locator: hands out the one instance of a type, registered or found in the scene.
/// </summary>
public static class Locator
{
    static readonly Dictionary<Type, UnityEngine.Object> m_Instances = new Dictionary<Type, UnityEngine.Object>();

    public static T Get<T>() where T : UnityEngine.Object
    {
        UnityEngine.Object instance;
        if (!m_Instances.TryGetValue(typeof(T), out instance) || !instance)
        {
            instance = UnityEngine.Object.FindObjectOfType<T>();
            if (instance)
                m_Instances[typeof(T)] = instance;
        }
        return instance as T;
    }

    public static void Add(UnityEngine.Object obj, bool replace)
    {
        UnityEngine.Object current;
        if (replace || !m_Instances.TryGetValue(obj.GetType(), out current) || !current)
            m_Instances[obj.GetType()] = obj;
    }
}
