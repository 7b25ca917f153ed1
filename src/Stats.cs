using UnityEngine;

/// <summary>
/// Hit points of an enemy or a prop. At zero it dies once: its enemy script is switched off, so
/// EnemyManager stops counting it, and the object is removed removeDelay seconds later.
/// </summary>
public class Stats : MonoBehaviour
{
    public float hitPoints = 100f;
    public float removeDelay = 5f;

    [HideInInspector] public bool dead;

    /// <summary>
    /// direction is the way the shot travelled and origin where it came from.
    /// </summary>
    public void Damage(float damage, Vector3 direction, Vector3 origin)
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
        BaseEnemy enemy = GetComponent<BaseEnemy>();
        if (enemy)
        {
            enemy.enabled = false;
        }

        Destroy(gameObject, removeDelay);
    }
}
