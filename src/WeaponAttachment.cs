using UnityEngine;

/// <summary>
/// A part mounted on a weapon by an upgrade. It counts as fitted while its GameObject is active.
/// </summary>
public class WeaponAttachment : MonoBehaviour
{
    public WeaponAttachType type;

    // The upgrade that fits this attachment.
    public WeaponUpgrade.ID upgrade;
}
