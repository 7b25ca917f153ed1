using UnityEngine;

/// <summary>
/// A mine: a shot sets it off once.
/// </summary>
public class MineExplosion : MonoBehaviour
{
    public float radius = 5f;
    public float explosionDamage = 150f;

    private bool m_Exploded;

    public void ApplyDamage(float damage)
    {
        if (m_Exploded)
        {
            return;
        }

        m_Exploded = true;
        ExplosiveObject.Explode(transform.position, radius, explosionDamage);
        Destroy(gameObject);
    }
}
