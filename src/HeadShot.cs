using UnityEngine;

/// <summary>
/// The head of an enemy. Shots here damage curEnemyDmg, the body's Stats: left unset, the first
/// Stats found going up the parents.
/// </summary>
public class HeadShot : MonoBehaviour
{
    public Stats curEnemyDmg;
    public AudioClip headShotSound;

    void Start()
    {
        for (Transform parent = transform; parent && !curEnemyDmg; parent = parent.parent)
        {
            curEnemyDmg = parent.GetComponent<Stats>();
        }
    }

    /// <summary>
    /// A head shot plays its sound where the head is.
    /// </summary>
    public void Hit()
    {
        if (headShotSound)
        {
            AudioSource.PlayClipAtPoint(headShotSound, transform.position);
        }
    }
}
