using UnityEngine;

/// <summary>
/// Turns this object with the axes "Mouse X" (yaw) and "Mouse Y" (pitch, within 85 degrees).
/// Recoil added by the weapon turns the view once and is then used up. The rotation eases to the
/// target, so a kick the weapon gives the camera settles back.
/// </summary>
public class SmoothMouseLook : MonoBehaviour
{
    public float sensitivity = 4f;

    [HideInInspector] public float recoilX;
    [HideInInspector] public float recoilY;

    private float m_Yaw;
    private float m_Pitch;

    void Start()
    {
        Vector3 angles = transform.localEulerAngles;
        m_Yaw = angles.y;
        m_Pitch = -Mathf.DeltaAngle(0f, angles.x);
    }

    void Update()
    {
        if (Time.timeScale <= 0f)
        {
            return;
        }

        m_Yaw += Input.GetAxisRaw("Mouse X") * sensitivity + recoilX;
        m_Pitch = Mathf.Clamp(m_Pitch + Input.GetAxisRaw("Mouse Y") * sensitivity + recoilY, -85f, 85f);
        recoilX = 0f;
        recoilY = 0f;
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(-m_Pitch, m_Yaw, 0f), Mathf.Clamp01(Time.deltaTime * 15f));
    }
}
