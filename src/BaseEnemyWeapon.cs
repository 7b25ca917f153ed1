using System;
using UnityEngine;

/// <summary>
/// An enemy's weapon. Its settings are kept out of reach of other scripts; EnemyWeaponProxy reads
/// and writes them by reflection.
/// </summary>
public abstract class BaseEnemyWeapon : MonoBehaviour
{
    [Serializable]
    public struct Properties
    {
        public FloatRange inaccuracy;
        public float damage;
        public float fireRate;
        public int burstShots;
        public int randomShots;
        public float range;
    }

    [SerializeField]
    protected Properties properties;
}
