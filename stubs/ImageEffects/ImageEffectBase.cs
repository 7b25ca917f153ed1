// Stand-in for Unity's standard image effects (ImageEffectBase): a MonoBehaviour whose material is made from its shader field.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    Material m_Material;

    /// <summary>With no shader the effect turns itself off, as Unity's does.</summary>
    protected virtual void Start()
    {
        if (!shader)
        {
            enabled = false;
        }
    }

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }
}
