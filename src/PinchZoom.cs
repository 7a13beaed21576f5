/*
 * Zooms by translating along the local z axis from a two-finger pinch, the mouse wheel, or an
 * automatic descent while Zooming is true, which MoveToObject sets. Each manual zoom clears
 * Zooming. SetNewZoom treats the step as the drop in height and accepts it only if the predicted
 * height stays between 30 and 300. It then clamps y into that band.
 */
using UnityEngine;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core;

public class PinchZoom : MonoBehaviour {
    public bool Zooming;
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;
    public float pcScrollSpeed = 70f;
    private float maxDist = 40;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (Input.touchCount == 2) {
            // Store both touches.
            var touchZero = Input.GetTouch(0);
            var touchOne = Input.GetTouch(1);

            var touchZero__ = (touchZero.position - touchZero.deltaPosition);
            var touchOne__ = (touchOne.position - touchOne.deltaPosition);
            var distanceDifference = (touchZero__ - touchOne__).magnitude;
            var distance = (touchZero.position - touchOne.position).magnitude;

            // Previous minus current finger distance: positive as the fingers close, which gives a
            // negative step predicted to raise the camera.
            var difference = distanceDifference - distance;
            print("Delta ping zoom: " + difference);
            if (difference > 1 || difference < -1)   // to prevent jittering
            {
                SetNewZoom(difference);
                Zooming = false;
            }
        } // END Two touches zoom

        // Mouse Wheel Zoom
        if (Input.GetAxis("Mouse ScrollWheel") != 0) {
            // Scales with height: at y 100, a wheel value of 0.1 becomes -12, a step of 6.
            SetNewZoom(Input.GetAxis("Mouse ScrollWheel") * -(pcScrollSpeed + 0.5f * transform.position.y), true);
            Zooming = false;
        }

        //Prilet
        if (Zooming) {
            if (transform.position.y <= maxDist) {
                Zooming = false;
            } else {
                // At y 140 and dt 0.02 the step is 5.1; the descent stops at y 40 or when
                // SetNewZoom refuses.
                Zooming = SetNewZoom(Time.deltaTime * -3 * (pcScrollSpeed + transform.position.y - maxDist), true);
            }
        }
    }

    private bool SetNewZoom(float deltaMagnitedDiff, bool force = false) {
        float minZoom = 30f;
        float maxZoom = 300f;
        var deltaMagnitude = deltaMagnitedDiff * orthoZoomSpeed * -1;

        // force lowers the minimum step size from 1 to 0; a rejected step leaves the camera still
        // and returns false.
        if ((deltaMagnitude > (force ? 0 : 1) && transform.position.y - deltaMagnitude > minZoom)
               || (deltaMagnitude < (force ? 0 : -1) && transform.position.y - deltaMagnitude < maxZoom)) {
            transform.Translate(0, 0, deltaMagnitude);
            print("Position : " + transform.position);
            print("Zoom delta: " + deltaMagnitude);
        } else {
            return false;
        }

        transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, minZoom, maxZoom), transform.position.z);
        return true;
    }
}
