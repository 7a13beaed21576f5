/*
 * Glides the attached CameraMovementBehaviour to the on-turn player, without zoom, on the first
 * Update and after every GameState step completion. The handler is removed in OnDestroy.
 */
using CatchThePhantom.Core.Game;
using UnityEngine;


public class FocusToPlayerOnTurnBehaviour : MonoBehaviour {
    private bool _isFirst = true;
    // Use this for initialization
    void Start() {
        GameState.Instance.OnStepCompleted += OnStepCompletedHanlder;
    }

    // Update is called once per frame
    void Update() {
        if (_isFirst) {
            TranslateToOnTurnPlayerPosition();
            _isFirst = false;
        }
    }

    private void OnStepCompletedHanlder(object sender, OnStepCompletedEventArgs onStepCompletedEventArgs) {
        TranslateToOnTurnPlayerPosition();
    }

    private void TranslateToOnTurnPlayerPosition() {
        PlayerGameObject studentPlayer = GameManager.Instance.GetCurrentOnTurnGameObject();
        // Nothing moves when no on-turn player object is returned; CameraMovementBehaviour must
        // sit on the same object.
        if (studentPlayer) {
            Vector3 position = studentPlayer.transform.position;
            GetComponent<CameraMovementBehaviour>().MoveToObject(position, true, true);
        }
    }

    void OnDestroy() {
        GameState.Instance.OnStepCompleted -= OnStepCompletedHanlder;
    }
}
