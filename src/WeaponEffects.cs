using UnityEngine;

/// <summary>
/// Shot effects: a tracer from the muzzle, an impact effect where a bullet lands and a mark left on
/// the surface. Any prefab left unset is skipped.
/// </summary>
public class WeaponEffects : MonoBehaviour
{
    public GameObject tracerObj;
    public GameObject impactObj;
    public GameObject bulletMarkObj;
    public float effectDuration = 1f;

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
        if (impactObj)
        {
            Destroy(Instantiate(impactObj, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal)), effectDuration);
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
    }
}
