/*
 * Orients a camera rig toward the on-turn player's side and enables one of two cameras, based on
 * GameState.CurrentPlayerAxisRotation. Start records both cameras' starting local positions and
 * applies the orientation once. Update reapplies it when the rotation moves more than 0.1 from
 * rotationCache. Each application restores those positions and rebuilds the rig angles from zero.
 * GetCamera reports the enabled camera of the most recently started instance.
 */
using System;
using CatchThePhantom.Core;
using CatchThePhantom.Core.Game;
using UnityEngine;

public class CameraRotateByGuiBehaviour : MonoBehaviour {
    private GameState _gameState;

    public GameObject CameraGameObject;
    public GameObject SecondaryCameraGameObject;
    public GameObject AxisGameObject;

    private Vector3 originalCameraLocation;
    private Vector3 secondaryCameraLocation;

    private Camera camera;
    private Camera secondaryCamera;

    private float pitch;
    private float rotationCache;

    /// <summary>
    /// Set in Start; the latest started instance replaces any earlier one.
    /// </summary>
    public static CameraRotateByGuiBehaviour LastInstance;

    // Use this for initialization
    void Start() {
        originalCameraLocation = CameraGameObject.transform.localPosition;
        secondaryCameraLocation = SecondaryCameraGameObject.transform.localPosition;

        LastInstance = this;
        camera = CameraGameObject.GetComponent<Camera>();
        secondaryCamera = SecondaryCameraGameObject.GetComponent<Camera>();
        pitch = transform.eulerAngles.x;
        _gameState = GameState.Instance;
        RotateCameraToOnTurnPlayerGui();
    }

    void OnDestroy() {
    }

    private void OnStepCompltedHandler(object sender, OnStepCompletedEventArgs onStepCompletedEventArgs) {
        RotateCameraToOnTurnPlayerGui();
    }

    private bool _isFirst = true;

    // Update is called once per frame
    void Update() {
        if (Math.Abs(_gameState.CurrentPlayerAxisRotation - rotationCache) > 0.1) {
            rotationCache = _gameState.CurrentPlayerAxisRotation;
            RotateCameraToOnTurnPlayerGui();
        }
    }

    /// <summary>
    /// Last rotation applied; it starts at -1000 so the first call always runs, and a change under
    /// 0.01 is skipped.
    /// </summary>
    private float _rotationCache = -1000;

    private void RotateCameraToOnTurnPlayerGui() {
        if (camera == null || secondaryCamera == null) {
            Debug.LogError("Kamery su null");
            return;
        }

        if (Math.Abs(_gameState.CurrentPlayerAxisRotation - _rotationCache) < 0.01) {
            return;
        }

        CameraGameObject.transform.localPosition = originalCameraLocation;
        SecondaryCameraGameObject.transform.localPosition = secondaryCameraLocation;
        transform.eulerAngles = new Vector3(0, 0, 0); //je potreba aby boli ostatne osi vynulovane
        _rotationCache = _gameState.CurrentPlayerAxisRotation;
        float pitchTmp = 0;
        pitch = 0;

        // 180 gives the main camera with z at 70; below 1, the main camera level; 90, the
        // secondary camera with x at 60; any other value, the secondary camera level.
        if (Mathf.Abs(_rotationCache - 180) < 1) {
            camera.enabled = true;
            secondaryCamera.enabled = false;
            pitch = 70;
        } else if (_rotationCache < 1) {
            camera.enabled = true;
            secondaryCamera.enabled = false;
            pitch = 0;
        } else if (Mathf.Abs(_rotationCache - 90) < 1) {
            secondaryCamera.enabled = true;
            camera.enabled = false;
            pitchTmp = 60;
        } else {
            secondaryCamera.enabled = true;
            camera.enabled = false;
            pitch = 0;
        }

        // y was zeroed above, so the rig ends at (pitchTmp, 0, pitch) and the axis object at y 0.
        transform.eulerAngles = new Vector3(pitchTmp, transform.eulerAngles.y, pitch);

        AxisGameObject.transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Prefers the secondary camera; returns null without an instance or when neither camera is
    /// enabled.
    /// </summary>
    public static GameObject GetCamera() {
        if (LastInstance != null) {
            if (LastInstance.secondaryCamera.enabled) {
                return LastInstance.SecondaryCameraGameObject;
            }

            if (LastInstance.camera.enabled) {
                return LastInstance.CameraGameObject;
            }
        }

        return null;
    }
}
