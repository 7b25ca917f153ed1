using UnityEngine;

/// <summary>
/// One weapon model on the upgrade carousel, with a lock overlay shown while it is locked.
/// </summary>
public class UIWeapon : MonoBehaviour
{
    public bool m_Unlocked;
    public GameObject m_Lock;

    public Vector3 localPosition
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    public void ActiveLock()
    {
        if (m_Lock)
        {
            m_Lock.SetActive(!m_Unlocked);
        }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetMaterial(Material material)
    {
        foreach (Renderer meshRenderer in GetComponentsInChildren<Renderer>(true))
        {
            meshRenderer.material = material;
        }
    }
}
