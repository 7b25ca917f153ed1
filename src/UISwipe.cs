using UnityEngine;

/// <summary>
/// Raises onSwipeLeft or onSwipeRight when a press of the left mouse button (or a touch) ends
/// at least minDistance pixels left or right of where it began, more sideways than vertical.
/// </summary>
public class UISwipe : MonoBehaviour
{
    public event System.Action onSwipeLeft;
    public event System.Action onSwipeRight;

    public float minDistance = 50f;

    private bool isDragging;
    private Vector3 startPosition;

    void Update()
    {
        bool pressed = Input.GetMouseButton(0);
        if (pressed && !isDragging)
        {
            isDragging = true;
            startPosition = Input.mousePosition;
        }
        else if (!pressed && isDragging)
        {
            isDragging = false;
            Vector3 drag = Input.mousePosition - startPosition;
            if (Mathf.Abs(drag.x) < minDistance || Mathf.Abs(drag.x) <= Mathf.Abs(drag.y))
            {
                return;
            }
            System.Action handler = drag.x < 0f ? onSwipeLeft : onSwipeRight;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
