using UnityEngine;

public class ScaleToDpi : MonoBehaviour
{
    public float DPI = 250;

    void Start()
    {
        var v = GetScale();
        transform.localScale = new Vector3(v, v, 0);
    }

    private float GetDPI()
    {
        // Screen.dpi is 0 when unknown, giving scale 1.
        return Screen.dpi == 0 ? DPI : Screen.dpi;
    }

    private float GetScale()
    {
        return GetDPI() / DPI;
    }
}
