/*
 * Plays the object's AudioSource once, timer seconds after Start runs.
 */
using UnityEngine;

public class playAudioDelayed : MonoBehaviour
{
  public float timer;
  void Start()
  {
    GetComponent<AudioSource>().PlayDelayed(timer);
  }
  void Update( )
  {
  }
}
