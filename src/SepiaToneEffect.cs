using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase
{
    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The material from ImageEffectBase does all the toning. ExecuteInEditMode makes the
        // effect show in the editor as well.
        Graphics.Blit(source, destination, material);
    }
}
