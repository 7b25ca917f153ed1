using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Serializable copy of one component's settings, kept in public fields so JSON holds them. A
/// subclass is named after the component it copies plus "Proxy" (TransformProxy copies a
/// Transform); that name is how ComponentDetails finds it.
/// </summary>
public abstract class ComponentProxy
{
    const BindingFlags AnyInstanceField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public abstract Component CopyComponentValuesIntoProxy(Component c);

    public abstract Component PasteProxyValuesIntoComponent(Component c);

    /// <summary>
    /// Reads a field by name, public or not, declared on the object's class or any base class.
    /// Throws MissingFieldException when no class declares it.
    /// </summary>
    public static object GetFieldValue(object target, string fieldName)
    {
        return FindField(target, fieldName).GetValue(target);
    }

    public static void SetFieldValue(object target, string fieldName, object value)
    {
        FindField(target, fieldName).SetValue(target, value);
    }

    static FieldInfo FindField(object target, string fieldName)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(fieldName, AnyInstanceField);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(target.GetType().FullName, fieldName);
    }

    /// <summary>
    /// Every non-null AssetReference held in a public field of this proxy.
    /// </summary>
    public virtual AssetReference[] GetAllAssetReferences()
    {
        return GetType().GetFields().Where(f => f.FieldType == typeof(AssetReference))
            .Select(f => (AssetReference)f.GetValue(this)).Where(a => a != null).ToArray();
    }

    /// <summary>
    /// The proxy type name and its public fields, so a failed comparison shows the values.
    /// </summary>
    public override string ToString()
    {
        IEnumerable<string> values = GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(this));
        return GetType().Name + " {" + string.Join(", ", values) + "}";
    }
}
