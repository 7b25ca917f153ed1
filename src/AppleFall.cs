using UnityEngine;

/// <summary>
/// An apple hanging in a tree. Any shot drops it: it leaves the tree and falls under gravity.
/// </summary>
public class AppleFall : MonoBehaviour
{
    public void ApplyDamage(float damage)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (!body)
        {
            body = gameObject.AddComponent<Rigidbody>();
        }

        body.isKinematic = false;
        body.useGravity = true;
        transform.parent = null;
    }
}
