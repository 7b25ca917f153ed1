/*
 * Paints the first pixel of the given texture with a color and shows it as a centred GUITexture on
 * painFadeObj. A coroutine then fades the GUITexture on this component's own object from the
 * color's alpha down to zero, and destroys that object.
 */
using System.Collections;
using UnityEngine;

public class PainFade : MonoBehaviour
{
  [HideInInspector]
  public GameObject painFadeObj;

  public void FadeIn(
    Color color,
    Texture2D fadeTexture,
    float fadeLength
  )
  {
    // Create and load texture with given color
    fadeTexture.SetPixel(0, 0, color);
    fadeTexture.Apply();

    // Fade
    painFadeObj.layer = 14;
    painFadeObj.AddComponent<GUITexture>();
    painFadeObj.transform.position = new Vector3(0.5f, 0.5f, 1000);
    painFadeObj.gameObject.GetComponent<GUITexture>().texture =
      fadeTexture;
    StartCoroutine(DoFade(fadeLength, true, color.a));
  }

  IEnumerator DoFade(
    float fadeLength,
    bool destroyTexture,
    float alpha
  )
  {
    // Fade out
    Color curColor =
      gameObject.GetComponent<GUITexture>().color;
    curColor.a = 0.0f;
    gameObject.GetComponent<GUITexture>().color =
      curColor;

    // Fade texture out
    alpha = Mathf.Clamp01(alpha);
    float elapsed = 0.0f;

    // A fadeLength of zero or less skips the loop, so the object is destroyed with its alpha left
    // at zero.
    while (elapsed < fadeLength)
    {
      elapsed = elapsed + Time.deltaTime;
      // InverseLerp from fadeLength to 0 falls from 1 to 0 as time passes. With fadeLength 2 and
      // elapsed 0.5 it gives 0.75, which is then multiplied by the clamped alpha.
      curColor.a =
        Mathf.InverseLerp(fadeLength, 0.0f, elapsed) *
        alpha;
      gameObject.GetComponent<GUITexture>().color =
        curColor;
      yield return 0;
    }

    // Destroy once finished
    Destroy(gameObject);

  }
}
