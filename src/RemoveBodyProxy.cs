/*
 * Mirrors RemoveBody settings in a proxy. Copying stores the stay time and wraps the pickup object
 * in an AssetReference. Pasting writes the time back and resolves that reference with
 * As<GameObject>.
 */
using System;
using AssetBundles;
using UnityEngine;

public class RemoveBodyProxy : ComponentProxy
{
    public float bodyStayTime;
    public AssetReference GunPickup;

    public override Component CopyComponentValuesIntoProxy(Component c)
    {
        RemoveBody component = (RemoveBody) c;
        bodyStayTime = component.bodyStayTime;
        GunPickup = new AssetReference(component.GunPickup);

        return component;
    }

    public override Component PasteProxyValuesIntoComponent(Component c)
    {
        RemoveBody component = (RemoveBody) c;
        component.bodyStayTime = bodyStayTime;
        component.GunPickup = GunPickup.As<GameObject>();

        return component;
    }

    public bool Equals(RemoveBodyProxy other)
    {
        if (other == null) return false;
        // Two proxies are equal when their stay times and pickup references match; a null or
        // non-proxy argument gives false.
        return bodyStayTime.Equals(other.bodyStayTime) && GunPickup.Equals(other.GunPickup);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as RemoveBodyProxy);
    }
}
