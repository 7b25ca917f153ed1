using UnityEngine;

/// <summary>
/// A spent shell thrown from a gun. This object carries the physics; lerpShell, the visible
/// shell, follows it smoothly. Both are removed after duration seconds.
/// </summary>
public class ShellEjection : MonoBehaviour
{
    [HideInInspector] public GameObject playerObj;
    [HideInInspector] public FPSPlayer FPSPlayerComponent;
    [HideInInspector] public Transform lerpShell;
    [HideInInspector] public GameObject gunObj;
    public float duration = 5f;

    private float m_RemoveTime;

    void Start()
    {
        m_RemoveTime = Time.time + duration;
    }

    void Update()
    {
        if (Time.time >= m_RemoveTime)
        {
            if (lerpShell)
            {
                Destroy(lerpShell.gameObject);
            }

            Destroy(gameObject);
        }
        else if (lerpShell)
        {
            float t = Mathf.Clamp01(Time.deltaTime * 20f);
            lerpShell.position = Vector3.Lerp(lerpShell.position, transform.position, t);
            lerpShell.rotation = Quaternion.Slerp(lerpShell.rotation, transform.rotation, t);
        }
    }
}
