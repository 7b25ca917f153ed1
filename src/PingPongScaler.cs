/*
 * Pulses the object's scale between a base size and MaxSize, keeping any negative X or Y sign from
 * the starting scale.
 */
using UnityEngine;

public class PingPongScaler : MonoBehaviour
{

  public float MaxSize = 2f;
  public float ScaleTime = 1f;

  public bool isScaling = true;
  public bool bIs2DObject = false;

  private float startSize;
  private bool bNegativeX = false;
  private bool bNegativeY = false;

  [SerializeField]
  [Header("Check for custom minimum size")]
  private bool customMinSize = false;
  [SerializeField]
  private float customMin = 0;

  public void Start()
  {
    // The base size is the absolute starting X scale, unless customMinSize replaces it with
    // customMin.
    startSize = transform.localScale.x;

    if (startSize < 0)
    {
      bNegativeX = true;
      startSize *= -1;
    }

    if (transform.localScale.y < 0)
    {
      bNegativeY = true;
    }

    if (customMinSize)
      startSize = customMin;

  }
  // Update is called once per frame
  void Update()
  {
    if (!isScaling)
      return;

    // PingPong bounces between 0 and MaxSize minus the base, and a larger ScaleTime slows it. With
    // base 1, MaxSize 2 and ScaleTime 1, the scale is 1.5 at both 0.5 s and 1.5 s.
    float Distance = Mathf.PingPong(Time.time / ScaleTime, MaxSize - startSize);

    float TotalDist = startSize + Distance;


    // 2D objects keep a Z scale of 1.
    transform.localScale = new Vector3(TotalDist * (bNegativeX ? -1 : 1), TotalDist * (bNegativeY ? -1 : 1), (bIs2DObject ? 1.0f : TotalDist));

  }
}
