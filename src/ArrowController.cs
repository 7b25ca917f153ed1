using UnityEngine;

/// <summary>
/// An arrow in flight. It turns to face the way it flies. On its first collision it damages
/// what it hit (Stats, or the body of a HeadShot, CharacterDamage, a breakable, an explosive),
/// sticks there and is removed stickTime seconds later.
/// </summary>
public class ArrowController : MonoBehaviour
{
    [HideInInspector] public int damage;
    [HideInInspector] public Vector3 direction;
    [HideInInspector] public Transform mainCamTransform;
    public float stickTime = 10f;

    private bool m_Hit;

    void FixedUpdate()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (!m_Hit && body && body.velocity.sqrMagnitude > 0.01f)
        {
            transform.forward = body.velocity.normalized;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        GameObject target = collision.gameObject;
        if (m_Hit || !target)
        {
            return;
        }

        m_Hit = true;
        Vector3 origin = mainCamTransform ? mainCamTransform.position : transform.position;

        Stats stats = target.GetComponent<Stats>();
        HeadShot head = target.GetComponent<HeadShot>();
        if (!stats && head)
        {
            stats = head.curEnemyDmg;
        }

        if (stats)
        {
            stats.Damage(damage, direction, origin);
        }

        CharacterDamage character = target.GetComponent<CharacterDamage>();
        if (character)
        {
            character.ApplyDamage(damage, direction, origin);
        }

        BreakableObject breakable = target.GetComponent<BreakableObject>();
        if (breakable)
        {
            breakable.ApplyDamage(damage);
        }

        ExplosiveObject explosive = target.GetComponent<ExplosiveObject>();
        if (explosive)
        {
            explosive.Damage(damage);
        }

        Rigidbody body = GetComponent<Rigidbody>();
        if (body)
        {
            body.velocity = Vector3.zero;
            body.isKinematic = true;
        }

        transform.parent = collision.transform;
        Destroy(gameObject, stickTime);
    }
}
