/*
 * Steers a camera rig from mouse and touch input each frame. A left drag pans it in the frame of
 * AxisGameObject, a right drag or a steady two-finger touch tilts it, and a double click glides it
 * to the on-turn player. A left press that begins over a UI element sets _lock until release,
 * which suspends all of this. MoveToObject sets a target that Update approaches until it is within
 * 0.2 units or a drag cancels it. GameState's CurrentPlayerAxisRotation decides which Euler axis
 * yaw and pitch drive, and SetCamera clamps them per role before writing the rotations.
 */
using UnityEngine;
using System;
using System.Linq;
using CatchThePhantom.Core.Game;
using CatchThePhantom.Core;
using CatchThePhantom.Core.Actors;

public class CameraMovementBehaviour : MonoBehaviour {

    /// <summary>
    /// Blocks pan and tilt only; a glide in progress and double clicks still run.
    /// </summary>
    public bool Locked;
    /// <summary>
    /// Set by a left press over UI and cleared on left release; while set, glide, double click, pan
    /// and tilt are all skipped.
    /// </summary>
    private bool _lock;

    public GameObject CameraGameObject;
    public GameObject AxisGameObject;

    /// <summary>
    /// Compared with x² + (z·Ratio)²; the default of 4,000,000 lets x reach 2000.
    /// </summary>
    public float Range2 = 4000f * 1000; //max distance squared (meters)
    /// <summary>
    /// Scales z in the range test, making the range an ellipse: with Ratio 2, z reaches half as far
    /// as x.
    /// </summary>
    public float Ratio = 1.0f;

    private Camera camera;

    public float PanSpeed = 0.03f;
    public float PinchSpeed = 0.07f;

    /// <summary>
    /// Glide target in world space; null means no glide.
    /// </summary>
    private Vector3? _moveToPosition;

    public GameObject ToDestroy;

    public float horizontalSpeed = 2.0f;
    public float verticalSpeed = 2.0f;
    public float zoomSpeed = 2.0f;
    public float rotateSpeed = 50F;
    /// <summary>
    /// Pan distance is multiplied by camera local height over this value, so a height of 60 with 30
    /// doubles it.
    /// </summary>
    public float DistanceMoveSpeed = 30f;

    /// <summary>
    /// Held in signed form from ToNegativeDegree.
    /// </summary>
    private float yaw;
    private float pitch;
    /// <summary>
    /// Touch count last recorded, compared each frame to catch a finger landing or lifting.
    /// </summary>
    private int touchCount;
    private bool one_click;
    private bool timer_running;
    private float timer_for_double_click;

    // Use this for initialization
    void Start() {
        camera = CameraGameObject.GetComponent<Camera>();
        yaw = ToNegativeDegree(transform.eulerAngles.y);
        pitch = ToNegativeDegree(transform.eulerAngles.x);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // Tests the first touch's finger while touching, otherwise the mouse pointer (-1).
            var i = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(i)) {
                _lock = true;
            }
        }

        if (!_lock) {
            if (_moveToPosition != null) {
                // A drag faster than 0.2 on either mouse axis cancels the glide.
                if (Input.GetMouseButton(0) && Mathf.Max(Mathf.Abs(Input.GetAxis("Mouse X")), Mathf.Abs(Input.GetAxis("Mouse Y"))) >= 0.2f) {
                    _moveToPosition = null;

                    if (ToDestroy != null) {
                        Destroy(ToDestroy);
                    }
                } else {
                    // This is the full offset to the target; under 0.2 units the glide and the
                    // frame both end.
                    var normalized = (_moveToPosition - transform.position).Value;
                    if (normalized.magnitude < 0.2f) {
                        _moveToPosition = null;
                        return;
                    }

                    // Covers min(1, 3·dt) of the remaining offset, so the glide slows as it nears:
                    // at dt 0.02, 6% per frame.
                    transform.Translate(normalized * Mathf.Min(1f, 3f * Time.deltaTime), Space.World);
                }
            }

            if (DoubleClick()) {
                return;
            }
        }

        // Two fingers landing start a tilt as a right press does; touches press no right button.
        if (Input.GetMouseButtonDown(1) || (Input.touchCount == 2 && touchCount != 2)) {
            // Reads the current rig angles when a tilt starts so it continues from the present
            // orientation: at 90 or 270 yaw comes from x, otherwise pitch comes from z.
            var tmpA = Utils.RoundAngle(GameState.Instance.CurrentPlayerAxisRotation);
            if (tmpA == 90 || tmpA == 270)
            {
                pitch = ToNegativeDegree(transform.eulerAngles.y);
                yaw = ToNegativeDegree(transform.eulerAngles.x);
            } else {
                yaw = ToNegativeDegree(transform.eulerAngles.y);
                pitch = ToNegativeDegree(transform.eulerAngles.z);
            }
        }

        if (Input.GetMouseButtonUp(0)) {
            _lock = false;
        }

        if (Locked || _lock) {
            return;
        }

        // pocet prstov runnuti
        if (Input.touchCount != touchCount) {
            // A change in finger count only records the count and skips the frame, so a landing or
            // lifting finger causes no jump.
            touchCount = Input.touchCount;
            return;
        }

        if (Input.GetMouseButton(0) && Input.touchCount < 2) {
            var multiplier = (this.camera.transform.localPosition.y / DistanceMoveSpeed);
            float translationV = horizontalSpeed * Input.GetAxis("Mouse Y") * multiplier;
            float translationH = verticalSpeed * Input.GetAxis("Mouse X") * -1 * multiplier;
            var original = this.transform.localPosition;
            // Mouse Y moves along the axis object's x, and mouse X along its negated z.
            this.transform.Translate(translationV, 0, translationH, AxisGameObject.transform);

            // If too far away, revert
            var distance2 = this.transform.localPosition.x * this.transform.localPosition.x + this.transform.localPosition.z * Ratio * this.transform.localPosition.z * Ratio;

            // Scales x and z by the square root of Range2/distance2 to pull the rig back onto the
            // edge of the range.
            if (distance2 > Range2) {
                // Example: x 3000, z 0, Ratio 1 gives 9,000,000, above 4,000,000; the ratio 2/3
                // brings x to 2000.
                var ratio = Mathf.Sqrt(Range2 / distance2);
                this.transform.localPosition = new Vector3(this.transform.localPosition.x * ratio, this.transform.localPosition.y, this.transform.localPosition.z * ratio);
            }
        }

        if (Input.GetMouseButton(1) && Input.touchCount == 0) {
            yaw -= 2 * Input.GetAxis("Mouse X");
            pitch -= 2 * Input.GetAxis("Mouse Y");
            SetCamera();
        }
        if (Input.touchCount == 2) {
            var touch1 = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);

            var touch1__ = (touch1.position - touch1.deltaPosition);
            var touch2__ = (touch2.position - touch2.deltaPosition);
            // Finger distance last frame; the difference is positive as the fingers close.
            var distanceDifference = (touch1__ - touch2__).magnitude;
            var distance = (touch1.position - touch2.position).magnitude;

            float diffrence = distanceDifference - distance;

            // Only a spread change under 1 pixel tilts; larger changes are left to PinchZoom's
            // pinch.
            if (diffrence > -1 && diffrence < 1) {
                yaw -= 2 * Input.GetAxis("Mouse X");
                pitch -= 2 * Input.GetAxis("Mouse Y");
                SetCamera();
            }

        }
    }

    private void SetCamera() {
        var role = GameState.Instance.CurrentPlayerAxisRotation;
        print("GUI position: " + GameState.Instance.CurrentPlayerAxisRotation);
        // The tolerance is 1 degree: 90 and 270 clamp yaw, while 180 and every other value clamp
        // pitch.
        if (Mathf.Abs(role - 90) < 1) {
            yaw = Mathf.Clamp(yaw, 30, 70);
        } else if (Mathf.Abs(role - 270) < 1) {
            yaw = Mathf.Clamp(yaw, -70, 30);
        } else if (Mathf.Abs(role - 180) < 1) {
            pitch = Mathf.Clamp(pitch, 30, 70);
        } else {
            pitch = Mathf.Clamp(pitch, -10, 30);
        }

        // Outside 90 and 270, pitch replaces the z angle; at 90 and 270, yaw replaces the x angle;
        // y is kept in every case.
        float translationV = transform.eulerAngles.x;

        float pitch2 = transform.eulerAngles.y;
        float yaw2 = pitch;
        if (Math.Abs(role - 90) < 1 || Math.Abs(role - 270) < 1)
        {
            pitch2 = transform.eulerAngles.y;
            translationV = yaw;
            yaw2 = transform.eulerAngles.z;
        }

        transform.eulerAngles = new Vector3(translationV, pitch2, yaw2);

        // The axis object takes only the rig's y angle, so pans stay in the horizontal plane.
        AxisGameObject.transform.eulerAngles = new Vector3(0, pitch2, 0);
    }

    /// <summary>
    /// Maps values above 180 to negative ones, e.g. 270 to -90; 180 and below pass through.
    /// </summary>
    private float ToNegativeDegree(float degree) {
        if (degree > 180) {
            degree = -360 + degree;
        }
        return degree;
    }

    private float ToPositiveDegree(float degree) {
        if (degree < 0) {
            degree = 360 + degree;
        }
        return degree;
    }

    /// <summary>
    /// A second left press within 0.5 s of the first glides to the on-turn player without zoom and
    /// returns true, even when no player is found.
    /// </summary>
    private bool DoubleClick() {
        float DELAY = 0.5f;
        if (Input.GetMouseButtonDown(0))
        {
            if (!one_click) // first click no previous clicks
            {
                one_click = true;
                timer_for_double_click = (float)Time.time;
            } else
            {
                one_click = false;
                PlayerGameObject studentPlayer = GameManager.Instance.GetCurrentOnTurnGameObject();
                if (studentPlayer) {
                    Vector3 position = studentPlayer.transform.position;
                    MoveToObject(position, true, true);
                }
                return true;
            }
        }

        // Expires a pending first press after the delay, so a later press starts a new pair.
        if (one_click && Time.time - timer_for_double_click > DELAY)
        {
            one_click = false;
        }
        return false;
    }

    /// <summary>
    /// Needs the enabled camera from CameraRotateByGuiBehaviour to carry PinchZoom, or nothing
    /// happens. Without force, a running glide is kept. It returns true only when it also starts
    /// PinchZoom's zoom, so calls with ignoreZoom return false even after setting a target.
    /// </summary>
    public bool MoveToObject(Vector3 objectPosition, bool force, bool ignoreZoom = false) {
        var cameraGameObject = CameraRotateByGuiBehaviour.GetCamera();
        if (cameraGameObject != null) {
            var camera = cameraGameObject.GetComponent<PinchZoom>();
            if (camera != null) {
                if (force || _moveToPosition == null) {
                    if (ToDestroy != null) {
                        Destroy(ToDestroy);
                    }

                    _moveToPosition = objectPosition;

                    if (!ignoreZoom) {
                        camera.Zooming = true;
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
