using UnityEngine;

/// <summary>
/// A corpse: how long it stays, and the gun pickup it leaves.
/// </summary>
public class RemoveBody : MonoBehaviour
{
    public float bodyStayTime = 15f;
    public GameObject GunPickup;
}
