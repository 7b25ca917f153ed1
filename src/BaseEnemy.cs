using UnityEngine;

/// <summary>
/// What every enemy shares: how near the player must be for it to give chase (follow) or to hear
/// the player (listen), in metres.
/// </summary>
public class BaseEnemy : MonoBehaviour
{
    [System.Serializable]
    public class Distance
    {
        public float follow = 30f;
        public float listen = 15f;
    }

    public Distance distance = new Distance();
}
