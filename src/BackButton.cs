using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popups register while they are open. This component's Escape key (Android's back button)
/// closes the newest one still open.
/// </summary>
public class BackButton : MonoBehaviour
{
    static readonly List<IPopup> m_Popups = new List<IPopup>();

    public static void AddPopup(IPopup popup)
    {
        m_Popups.Remove(popup);
        m_Popups.Add(popup);
    }

    public static void RemovePopup(IPopup popup)
    {
        m_Popups.Remove(popup);
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        // Popups destroyed without being disabled first are dropped, not closed.
        m_Popups.RemoveAll(popup => popup is Object && !(Object)popup);
        // The popup's own OnDisable unregisters it, so the list is not walked after this call.
        if (m_Popups.Count > 0)
        {
            m_Popups[m_Popups.Count - 1].RemovePopup();
        }
    }
}
