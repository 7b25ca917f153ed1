using UnityEngine;

/// <summary>
/// Hit points of a non-player character. At zero it dies once: its NPCAttack stops and the body
/// is removed removeDelay seconds later.
/// </summary>
public class CharacterDamage : MonoBehaviour
{
    public float hitPoints = 100f;
    public float removeDelay = 5f;

    [HideInInspector] public bool dead;

    /// <summary>
    /// attackDir is the way the shot travelled and attackerPos where it came from.
    /// </summary>
    public void ApplyDamage(float damage, Vector3 attackDir, Vector3 attackerPos)
    {
        if (dead)
        {
            return;
        }

        hitPoints -= damage;
        if (hitPoints > 0f)
        {
            return;
        }

        hitPoints = 0f;
        dead = true;
        NPCAttack attack = GetComponent<NPCAttack>();
        if (attack)
        {
            attack.enabled = false;
        }

        Destroy(gameObject, removeDelay);
    }
}
