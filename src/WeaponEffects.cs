using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shot effects: a tracer from the muzzle, an impact effect where a bullet lands (blood on objects
/// tagged "Flesh") and a mark left on the surface. Any prefab left unset is skipped.
/// </summary>
public class WeaponEffects : MonoBehaviour
{
    public GameObject tracerObj;
    public GameObject impactObj;
    public GameObject fleshImpactObj;
    public GameObject bulletMarkObj;
    public float effectDuration = 1f;

    // The oldest mark goes once there are more than this many.
    public int maxBulletMarks = 20;

    private readonly Queue<GameObject> m_Marks = new Queue<GameObject>();

    /// <summary>
    /// No tracer is drawn under water or without a muzzle to start from.
    /// </summary>
    public void BulletTracers(Vector3 direction, Transform muzzle, bool underWater)
    {
        if (tracerObj && muzzle && !underWater)
        {
            Destroy(Instantiate(tracerObj, muzzle.position, Quaternion.LookRotation(direction)), effectDuration);
        }
    }

    public void ImpactEffects(RaycastHit hit)
    {
        GameObject effect = hit.collider && hit.collider.CompareTag("Flesh") ? fleshImpactObj : impactObj;
        if (effect)
        {
            Destroy(Instantiate(effect, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal)), effectDuration);
        }
    }

    /// <summary>
    /// The mark sits just off the surface and moves with what was hit.
    /// </summary>
    public void BulletMarks(RaycastHit hit)
    {
        if (!bulletMarkObj)
        {
            return;
        }

        GameObject mark = Instantiate(bulletMarkObj, hit.point + hit.normal * 0.01f, Quaternion.FromToRotation(Vector3.forward, hit.normal));
        mark.transform.parent = hit.transform;
        m_Marks.Enqueue(mark);

        if (m_Marks.Count > maxBulletMarks)
        {
            Destroy(m_Marks.Dequeue());
        }
    }
}
