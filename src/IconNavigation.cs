using System.Collections;
using UnityEngine;

/// <summary>
/// A pickup icon. MoveIcon shows it at its resting place and flies it to destination over
/// timeToDisappear seconds, then hides it until the next call.
/// </summary>
public class IconNavigation : MonoBehaviour
{
    public Transform destination;
    public float timeToDisappear = 0.45f;

    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    public void MoveIcon()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        transform.localPosition = startPosition;
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        Vector3 from = transform.position;
        for (float t = 0f; t < 1f; t += Time.deltaTime / Mathf.Max(timeToDisappear, 0.0001f))
        {
            transform.position = Vector3.Lerp(from, destination.position, t);
            yield return null;
        }
        transform.position = destination.position;
        gameObject.SetActive(false);
    }
}
