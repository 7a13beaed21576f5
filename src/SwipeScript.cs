using UnityEngine;

/// <summary>
/// Detects swipes of the pointer, from where the left button goes down to where it comes up. A
/// swipe longer than MinSwipeDistance goes along its longer axis, and the sign picks the side.
/// </summary>
public abstract class SwipeScript : MonoBehaviour
{
    /// <summary>
    /// Shorter moves, in pixels, are taps rather than swipes.
    /// </summary>
    public float MinSwipeDistance = 50f;

    private Vector2 _pressPosition;
    private bool _pressed;

    public abstract void SwipeLeft();

    public abstract void SwipeRight();

    public abstract void SwipeUp();

    public abstract void SwipeDown();

    /// <summary>
    /// Must be called every frame, from the subclass's Update.
    /// </summary>
    protected void CallInUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _pressPosition = Input.mousePosition;
            _pressed = true;
        }

        if (!Input.GetMouseButtonUp(0) || !_pressed)
        {
            return;
        }

        _pressed = false;
        var delta = (Vector2)Input.mousePosition - _pressPosition;
        if (delta.magnitude < MinSwipeDistance)
        {
            return;
        }

        if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
        {
            if (delta.x < 0)
                SwipeLeft();
            else
                SwipeRight();
        }
        else if (delta.y > 0)
        {
            SwipeUp();
        }
        else
        {
            SwipeDown();
        }
    }
}
