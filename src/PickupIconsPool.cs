/*
 * Cycles through this object's child icons. Each CallNextIcon sends the current icon toward
 * destination, restarts its particles and moves on to the next icon, wrapping back to the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickupIconsPool : MonoBehaviour
{
  public List<IconNavigation> icons = new List<IconNavigation>();

  public List<ParticleSystem> icon_p = new List<ParticleSystem>();

  public Transform destination;

  public Vector3 startPos;

  public float amplitudeX = 8f;

  public float omegaX = 1f;

  public int index;

  public float timeToDisappear = 0.45f;

  public float x;

  public float speed;

  private float maxAmplitudeX;

  private void RandomizeAmplitude()
  {
    amplitudeX = UnityEngine.Random.Range(-maxAmplitudeX, maxAmplitudeX);
  }

  private void Start()
  {
    // Fills two parallel lists, each child's IconNavigation and the ParticleSystem on that child's
    // first child, so both share one index.
    for (int i = 0; i < base.transform.childCount; i++)
    {
      icons.Add(base.transform.GetChild(i).GetComponent<IconNavigation>());
      icon_p.Add(base.transform.GetChild(i).transform.GetChild(0).GetComponent<ParticleSystem>());
    }
  }

  public void CallNextIcon()
  {
    icons[index].destination = destination;
    icons[index].timeToDisappear = timeToDisappear;
    icons[index].MoveIcon();
    icon_p[index].Stop();
    icon_p[index].Play();
    // With three icons, index 2 climbs to 3 and the second check resets it to 0, giving the order
    // 0, 1, 2, 0.
    if (index + 1 <= icons.Count)
    {
      index++;
    }
    if (index + 1 > icons.Count)
    {
      index = 0;
    }
  }
}
