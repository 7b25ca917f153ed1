using UnityEngine;

/// <summary>
/// A mine: a shot or the player stepping into its trigger sets it off once.
/// </summary>
public class MineExplosion : MonoBehaviour
{
    public float radius = 5f;
    public float explosionDamage = 150f;
    public GameObject explosionObj;

    private bool m_Exploded;

    public void ApplyDamage(float damage)
    {
        if (m_Exploded)
        {
            return;
        }

        m_Exploded = true;
        ExplosiveObject.Explode(transform.position, radius, explosionDamage, explosionObj);
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ApplyDamage(0f);
        }
    }
}
