/*
 * Pans an orthographic camera with a one-finger drag, moving it opposite to the finger's screen
 * motion so the view follows the finger.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {
    Vector2 oldTouchVector;
    float oldTouchDistance;
    Vector2?[] oldTouchPositions = new Vector2?[] { null, null };

    void Update() {

        if (Input.touchCount == 0) {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        } else if (Input.touchCount == 1) {
            // Starts a fresh drag after no touch or after two fingers.
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            } else {
                Vector2 newTouchPosition1 = Input.GetTouch(0).position;

                // Pixels become world units through orthographicSize / pixelHeight × 2: at size 5
                // and 1000 pixels, 100 pixels become 1 unit.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition1) * GetComponent<Camera>().orthographicSize / (float)GetComponent<Camera>().pixelHeight * 2));

                oldTouchPositions[0] = newTouchPosition1;
            }
        } else {
            // Marks the two-finger state so lifting a finger resets the reference.
            oldTouchPositions[1] = Input.GetTouch(1).position;
        }
    }
}
