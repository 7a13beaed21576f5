/*
 * Spins the object about its own up axis at Speed degrees per second.
 */
using UnityEngine;

public class RotateLightBehaviour : MonoBehaviour
{
    public float Speed = 10.0f;

    private void Update()
    {
        transform.Rotate(Vector3.up, Speed * Time.deltaTime);
    }
}
