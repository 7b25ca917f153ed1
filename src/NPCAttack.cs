using UnityEngine;

/// <summary>
/// Weapon settings of a non-player character; NPCAttackProxy copies every one.
/// </summary>
public class NPCAttack : MonoBehaviour
{
    public float range = 100f;
    public float inaccuracy = .5f;
    public float fireRate = .097f;
    public int burstShots;
    public int randomShots;
    public float force = 20f;
    public float damage = 10f;
    public int bulletsPerClip = 50;
    public int ammo = 150;
    public float reloadTime = 1.75f;
    public float flashTime = .02f;
}
