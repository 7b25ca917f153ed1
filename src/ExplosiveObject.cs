using System;
using UnityEngine;

/// <summary>
/// An explosive prop (a barrel) that blows up after hitPoints of damage.
/// </summary>
public class ExplosiveObject : MonoBehaviour
{
    public float hitPoints = 30f;
    public float radius = 6f;
    public float explosionDamage = 200f;

    private bool m_Exploded;

    public void Damage(float damage)
    {
        if (m_Exploded)
        {
            return;
        }

        hitPoints -= damage;
        if (hitPoints <= 0f)
        {
            m_Exploded = true;
            Explode(transform.position, radius, explosionDamage);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Damages every Stats, CharacterDamage and explosive within radius,
    /// by damage at the centre falling to nothing at the edge; explosives caught in it chain.
    /// Example: radius 6, damage 200, 3 away takes 100.
    /// </summary>
    public static void Explode(Vector3 position, float radius, float damage)
    {
        Hit<Stats>(position, radius, damage, (target, amount, direction) => target.Damage(amount, direction, position));
        Hit<CharacterDamage>(position, radius, damage, (target, amount, direction) => target.ApplyDamage(amount, direction, position));
        Hit<ExplosiveObject>(position, radius, damage, (target, amount, direction) => target.Damage(amount));
    }

    static void Hit<T>(Vector3 position, float radius, float damage, Action<T, float, Vector3> apply) where T : Component
    {
        foreach (T target in FindObjectsOfType<T>())
        {
            Vector3 offset = target.transform.position - position;
            float share = 1f - offset.magnitude / radius;
            if (share > 0f)
            {
                apply(target, damage * share, offset.normalized);
            }
        }
    }
}
