using UnityEngine;

/// <summary>
/// A hand or foot a character attacks with. Its colliders are its hitbox, live only while enabled.
/// </summary>
public class AttackLimb : MonoBehaviour
{
    public eAttackLimb Type;

    public void Enable(bool enable)
    {
        enabled = enable;
        foreach (Collider hitbox in GetComponents<Collider>())
        {
            hitbox.enabled = enable;
        }
    }
}
