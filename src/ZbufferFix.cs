/*
 * At start, enables depth writes on one material of this object's renderer.
 */
using UnityEngine;

public class ZbufferFix : MonoBehaviour
{
    Renderer renderer;
    [SerializeField]
    Material _mat;
    void Start()
    {
        renderer = GetComponent<Renderer>();
        // Renderer.materials returns instanced copies, so only this renderer changes.
        _mat = renderer.materials[12];
        _mat.SetInt("_ZWrite", 1);
    }
}
