using UnityEngine;

/// <summary>
/// An object that breaks after hitPoints of damage: it sets broken, leaves brokenObj (debris) in
/// its place and is hidden and no longer hit. It is kept, so a gate polling broken still reads it.
/// </summary>
public class BreakableObject : MonoBehaviour
{
    public float hitPoints = 50f;
    public GameObject brokenObj;
    public AudioClip breakSound;

    [HideInInspector] public bool broken;

    public void ApplyDamage(float damage)
    {
        if (broken)
        {
            return;
        }

        hitPoints -= damage;
        if (hitPoints > 0f)
        {
            return;
        }

        broken = true;
        if (brokenObj)
        {
            Instantiate(brokenObj, transform.position, transform.rotation);
        }

        if (breakSound)
        {
            AudioSource.PlayClipAtPoint(breakSound, transform.position);
        }

        foreach (Renderer part in GetComponentsInChildren<Renderer>())
        {
            part.enabled = false;
        }

        foreach (Collider part in GetComponentsInChildren<Collider>())
        {
            part.enabled = false;
        }
    }
}
