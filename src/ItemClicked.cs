using UnityEngine;

/// <summary>
/// Only logs clicks and start-up for debugging.
/// </summary>
public class ItemClicked : MonoBehaviour
{
    /// <summary>
    /// On Mouse down
    /// </summary>
    void OnMouseDown()
    {
        Debug.Log("Item clicked");
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Debug.Log("Item start");
    }
}
