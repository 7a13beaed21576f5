/*
 * Filters UI raycasts so the Image catches a hit only where its sprite pixel is not fully
 * transparent. The hit point is mapped from screen space into the sprite's area of the texture,
 * with nine-slice borders handled separately, and that pixel's alpha decides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(RectTransform))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
    private Image _image;
    private Sprite _sprite;
    public bool IsOver = false;

    void Start()
    {
        _image = GetComponent<Image>();
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
        _sprite = _image.sprite;

        var rt = (RectTransform) transform;
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out local);
        // Moves the origin from the pivot to the rect's bottom-left corner.
        local.x += rt.pivot.x * rt.rect.width;
        local.y += rt.pivot.y * rt.rect.height;

        var rect = _sprite.textureRect;
        var imageRect = rt.rect;
        var x = 0;
        var y = 0;
        switch (_image.type)
        {
            // Border pixels map 1:1 and the middle is stretched: with borders of 10 and 10, an
            // image width of 200 and a texture width of 40, a local.x of 105 gives rect.x + 10 +
            // 95/180*20, which floors to rect.x + 20.
            case Image.Type.Sliced:
                {
                    var b = _sprite.border;
                    if (local.x < b.x)
                        x = Mathf.FloorToInt(rect.x + local.x);
                    else if (local.x > imageRect.width - b.z)
                        x = Mathf.FloorToInt(rect.x + rect.width - (imageRect.width - local.x));
                    else
                        x = Mathf.FloorToInt(rect.x + b.x + (local.x - b.x) / (imageRect.width - b.x - b.z) * (rect.width - b.x - b.z));

                    if (local.y < b.y)
                        y = Mathf.FloorToInt(rect.y + local.y);
                    else if (local.y > imageRect.height - b.w)
                        y = Mathf.FloorToInt(rect.y + rect.height - (imageRect.height - local.y));
                    else
                        y = Mathf.FloorToInt(rect.y + b.y + (local.y - b.y) / (imageRect.height - b.y - b.w) * (rect.height - b.y - b.w));
                }
                break;
            default:
                // Plain scaling: a texture width of 100, an image width of 200 and a local.x of 50
                // give rect.x + 25.
                x = Mathf.FloorToInt(rect.x + rect.width * local.x / imageRect.width);
                y = Mathf.FloorToInt(rect.y + rect.height * local.y / imageRect.height);
                break;
        }

        try
        {
            // GetPixel throws on a texture without read access, in which case the filter logs an
            // error and removes itself.
            IsOver = _sprite.texture.GetPixel(x, y).a > 0;
            return IsOver;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return IsOver = false;
        }
    }
}
