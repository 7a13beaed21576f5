/*
 * Shows or hides a UI element by animation. With a CanvasGroup it fades alpha between 0 and 1, and
 * without one it scales between zero and its starting scale. Expand and Collapse set the direction
 * and restart the animation, and Update steps it by Speed per second until it reaches the end
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerGlobalHandler : MonoBehaviour {
    public CanvasGroup CanvasGroup;

    private float _scale;
    private float _fade;
    public float Speed = 2f;
    /// <summary>
    /// Starts true, so Update moves toward the state Shrinking names from the first frame.
    /// </summary>
    private bool _scaling = true;
    public bool Shrinking;
    private float _originalScale;

    void Start()
    {
        // A zero starting scale is replaced by 1 so that growing has a nonzero target.
        _originalScale = Mathf.Max(transform.localScale.x, transform.localScale.y);
        if (_originalScale == 0)
            _originalScale = 1;

        // Starts hidden: scaled to zero, or transparent and catching clicks only if it is expanding.
        if (CanvasGroup == null)
        {
            transform.localScale = Vector2.zero;
        }
        else
        {
            CanvasGroup.blocksRaycasts = !Shrinking;
            CanvasGroup.alpha = 0f;
        }
    }

	void Update ()
	{
	    if (!_scaling)
	        return;

        if (CanvasGroup == null)
        {
            if (Shrinking)
                _scale -= Speed*Time.deltaTime;
            else
                _scale += Speed*Time.deltaTime;

            transform.localScale = new Vector3(_scale, _scale);

            if (_scale > _originalScale && !Shrinking)
            {
                transform.localScale = Vector2.one*_originalScale;
                _scaling = false;
            }
            if (_scale < 0 && Shrinking)
            {
                transform.localScale = Vector2.zero;
                _scaling = false;
            }
        }
        else
        {
            if (Shrinking)
            {
                // Fading continues from the current alpha, so reversing midway turns back
                // smoothly; at a Speed of 2 a full fade takes half a second.
                _fade -= Speed * Time.deltaTime;
                _fade = Mathf.Max(0, _fade);
            }
            else
            {
                _fade += Speed*Time.deltaTime;
                _fade = Mathf.Min(1, _fade);
            }

            CanvasGroup.alpha = _fade;

            if (_fade >= 1 && !Shrinking)
            {
                CanvasGroup.alpha = 1;
                _scaling = false;
            }
            if (_fade <= 0 && Shrinking)
            {
                CanvasGroup.alpha = 0f;
                _scaling = false;
            }
        }
    }

    public void Collapse() {
        // Only a change of direction resets the scale start point or raycast blocking, and
        // repeated calls just keep the animation running.
        if (!Shrinking)
        {
            if (CanvasGroup == null)
                _scale = _originalScale;
            else
            {
                CanvasGroup.blocksRaycasts = false;
            }
        }
        Shrinking = true;
        _scaling = true;
    }

    public void Expand() {
        if (Shrinking)
        {
            if (CanvasGroup == null)
                _scale = 0;
            else
            {
                CanvasGroup.blocksRaycasts = true;
            }
        }
        Shrinking = false;
        _scaling = true;
    }
}
