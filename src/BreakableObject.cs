using UnityEngine;

/// <summary>
/// An object that breaks after hitPoints of damage: it sets broken and is hidden and no longer
/// hit. It is kept, so a gate polling broken still reads it.
/// </summary>
public class BreakableObject : MonoBehaviour
{
    public float hitPoints = 50f;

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
