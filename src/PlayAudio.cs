/*
 * Plays this object's AudioSource each time the object is enabled.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
  public void OnEnable()
  {
    AudioSource audioSource = GetComponent<AudioSource>();
    audioSource.Play();
  }
}
