using UnityEngine;

/// <summary>
/// On a radar blip: the target it tracks, and whether it stays at the radar's edge when the target
/// is out of range instead of hiding.
/// </summary>
public class NavBlipReference : MonoBehaviour
{
    public Transform m_NavBlipReference;
    public bool m_EdgeMode;
}
