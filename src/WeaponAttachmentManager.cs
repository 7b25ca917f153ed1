using UnityEngine;

/// <summary>
/// The attachments of one weapon. An upgrade is bought when the PlayerPrefs int
/// "&lt;WeaponID&gt;_&lt;upgrade&gt;" (for example "Bow_Upgrade1") is 1; Initialize shows the
/// attachments of bought upgrades and hides the rest.
/// </summary>
public class WeaponAttachmentManager : MonoBehaviour
{
    // Filled by Initialize with the WeaponAttachments under this object, inactive ones too.
    private WeaponAttachment[] attachments;

    private WeaponID m_WeaponID;

    public void Set(WeaponID id)
    {
        m_WeaponID = id;
    }

    public void Initialize()
    {
        attachments = GetComponentsInChildren<WeaponAttachment>(true);
        foreach (WeaponAttachment attachment in attachments)
        {
            attachment.gameObject.SetActive(PlayerPrefs.GetInt(m_WeaponID + "_" + attachment.upgrade) == 1);
        }
    }

    /// <summary>
    /// The first fitted attachment of that upgrade, or null when none is fitted.
    /// </summary>
    public WeaponAttachment GetFirstEnable(WeaponUpgrade.ID id)
    {
        foreach (WeaponAttachment attachment in attachments ?? new WeaponAttachment[0])
        {
            if (attachment && attachment.upgrade == id && attachment.gameObject.activeSelf)
            {
                return attachment;
            }
        }

        return null;
    }
}
