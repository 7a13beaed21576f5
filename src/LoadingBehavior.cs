using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Behaviour to handle the loading screen cycle
/// </summary>
public class LoadingBehavior : MonoBehaviour
{
    /// <summary>
    /// The rotation angle of the loading icon.
    /// </summary>
    public float Angle = 10f;

    /// <summary>
    /// The object to be faded, and deactivated
    /// </summary>
    public CanvasGroup CanvasGroup;

    /// <summary>
    /// The object to be rotated.
    /// </summary>
    public Transform ToRotate;

    /// <summary>
    /// Whether or not loading is in progress
    /// </summary>
    private bool _loading;

    /// <summary>
    /// Cached CanvasGroup
    /// </summary>
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Falls back to adding a CanvasGroup so the alpha toggle in SetLoading always has a
        // target.
        this._canvasGroup = GetComponent<CanvasGroup>();
        if (this._canvasGroup == null)
        {
            this._canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        // Hidden until SetLoading(true) is called.
        this._canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Rotation is scaled by deltaTime, so Angle is in degrees per second. For example, 10
        // gives one turn every 36 seconds. The negative sign turns it clockwise.
        if (_loading)
        {
            // Rotate the icon...
            ToRotate.Rotate(Vector3.forward, -Angle * Time.deltaTime);
        }
    }

    /// <summary>
    /// Sets the loading, interactability of the parent, and activeness of this object.
    /// </summary>
    /// <param name="loading">Whether or not loading is in progress.</param>
    public void SetLoading(bool loading)
    {
        _loading = loading;

        if (CanvasGroup != null)
        {
            CanvasGroup.interactable = !loading;

            // When loading starts, the external CanvasGroup object is destroyed and the field
            // cleared, so later calls no longer touch it.
            if (loading)
            {
                // Remove the object.
                Destroy(CanvasGroup.gameObject);
                CanvasGroup = null;
            }
            else
            {
                // Show the object.
                CanvasGroup.alpha = 1f;
            }
        }

        // This object's own group is visible only while loading.
        this._canvasGroup.alpha = loading ? 1 : 0;
    }
}
