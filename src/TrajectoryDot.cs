using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a launched dummy projectile: lays the dots of the pool along the path it will fly, from
/// where it is with the velocity its launch gave it, under gravity (when its Rigidbody uses it)
/// and its ConstantForce. Dot i shows where it is (i + 1) * 0.05 s after launch. The dummy is
/// removed a second after it is made.
/// </summary>
public class TrajectoryDot : MonoBehaviour
{
    [HideInInspector] public List<GameObject> dotsPool;

    // The weapon whose shot this previews.
    [HideInInspector] public WeaponID id;

    private const float k_DotSpacing = 0.05f;

    void Awake()
    {
        Destroy(gameObject, 1f);
    }

    void Start()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (dotsPool == null || !body)
        {
            return;
        }

        ConstantForce push = GetComponent<ConstantForce>();
        Vector3 acceleration = (body.useGravity ? Physics.gravity : Vector3.zero) + (push ? push.force / body.mass : Vector3.zero);

        for (int i = 0; i < dotsPool.Count; i++)
        {
            float t = (i + 1) * k_DotSpacing;
            dotsPool[i].transform.position = transform.position + body.velocity * t + acceleration * (t * t / 2f);
            dotsPool[i].SetActive(true);
        }
    }
}
