using System;
using UnityEngine;

/// <summary>
/// Resizes according to the area based on the given RectTransform (can be within the hierarchy somewhere).
/// E.g. Used to adapt the background images to the used (and possibly resized) borders inside the main canvas
/// </summary>
public class ScaleToCanvas : MonoBehaviour
{
    /// <summary>
    /// Reference area; when unset, Start picks it by walking up ParentReference levels.
    /// </summary>
    public RectTransform Rect;
    public bool Width;
    public bool Height;
    public bool Aspect;
    private float _height, _width;
    public int ParentReference = 1;
    public float DefWidth = 1256;
    public float DefHeight = 570;

    void Start()
    {
        if (Rect == null)
        {
            Transform t = transform;

            // Steps stop at the first ancestor without a RectTransform: the loop keeps running but
            // t stays put.
            for (int i = 0; i < ParentReference; i++)
            {
                if (t.parent != null && t.parent.gameObject.GetComponent<RectTransform>() != null)
                {
                    t = t.parent;
                }
            }

            Rect = t.gameObject.GetComponent<RectTransform>();
        }

        if (Rect == null)
        {
            return;
        }

        // A negative design size means "use the reference rect's size at startup".
        DefWidth = DefWidth < 0 ? Rect.rect.width : DefWidth;
        DefHeight = DefHeight < 0 ? Rect.rect.height : DefHeight;

        // Works out to DefHeight / localScale.y; while the rect height is still 0 the product is
        // NaN, and Update retries it.
        _height = Rect.rect.height * (DefHeight / Rect.rect.height) / transform.localScale.y;
        _width = Rect.rect.width * (DefWidth / Rect.rect.width) / transform.localScale.x;

        Update();
    }

    void Update()
    {
        if (Rect == null)
        {
            return;
        }

        if (!Width && !Height)
        {
            return;
        }

        if (float.IsNaN(_height))
        {
            _height = Rect.rect.height * (DefHeight / Rect.rect.height) / transform.localScale.y;
        }

        if (float.IsNaN(_width))
        {
            _width = Rect.rect.width * (DefWidth / Rect.rect.width) / transform.localScale.x;
        }

        float h = Rect.rect.height;
        float w = Rect.rect.width;

        // Scale is the current size over the design size: a 2512-wide rect with a 1256 baseline
        // gives 2.0.
        float hDiff = h / _height;
        float wDiff = w / _width;

        if (Aspect && Width && Height)
        {
            // => smaller bounds (fit to contain)
            hDiff = wDiff = (float)(Math.Min(hDiff, wDiff));
        }
        else
        {
            // With only one axis enabled, the other copies it so proportions hold.
            if (Width && !Height)
            {
                hDiff = wDiff;
            }
            else if (!Width && Height)
            {
                wDiff = hDiff;
            }
        }

        // Scale is not written until both baselines are valid numbers.
        if (!float.IsNaN(_height) && !float.IsNaN(_width))
        {
            transform.localScale = new Vector3(wDiff, hDiff, 1);
        }
    }
}
