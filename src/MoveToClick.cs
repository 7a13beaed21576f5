using System;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Core.Game;

/// <summary>
/// This class handles the movement, and cycles it can begin 
/// </summary>
public class MoveToClick : MonoBehaviour
{
    /// <summary>
    /// The event system containing the EventSystem component.
    /// </summary>
    public EventSystem EventSystemManager;

    /// <summary>
    /// The MoveToButton prefab
    /// </summary>
    public GameObject MoveToButtonPrefab;

    /// <summary>
    /// The camera controller. Used for camera movement and thus cancellation of movement buttons
    /// </summary>
    public Transform CameraController;

    /// <summary>
    /// Used nowhere in this file.
    /// </summary>
    public float Speed = 10f;

    /// <summary>
    /// The object position
    /// </summary>
    private Vector3 _objectPosition;

    /// <summary>
    /// The pointer position
    /// </summary>
    private Vector3 _pointerPosition;

    /// <summary>
    /// The position the camera has last moved to.
    /// </summary>
    private Vector3 _lastMoveToPosition;

    /// <summary>
    /// The move button currently visible.
    /// </summary>
    private GameObject _moveButton;

    /// <summary>
    /// Whether or not the mouse is down 
    /// </summary>
    private bool _mouseIsDown;
    
    /// <summary>
    /// Whether it's the phantom's turn or not.
    /// </summary>
    [NonSerialized] public bool PhantomTurn;

    // Use this for initialization
    void Start ()
    {
        // Paired with the unsubscribe in OnDestroy. The game state outlives this component.
        GameState.Instance.OnStepCompleted += PlayerChanged;
    }

    /// <summary>
    /// Removes the event handler when destroyed.
    /// </summary>
    void OnDestroy()
    {
        GameState.Instance.OnStepCompleted -= PlayerChanged;
    }

    /// <summary>
    /// Called when the player has changed.
    /// </summary>
    /// <param name="obj">Sender.</param>
    /// <param name="args">Arguments.</param>
    void PlayerChanged(object obj, OnStepCompletedEventArgs args)
    {
        // Reset any clicks
        _objectPosition = Vector3.zero;
    }


    /// <summary>
    /// Handles the GUI input events.
    /// </summary>
    void OnGUI()
    {
        // Phantom overlay
        if (transform.FindChild("GUI_PhantomOverlay(Clone)") != null && _moveButton != null)
        {
            // Remove any move buttons
            Destroy(this._moveButton);
            _moveButton = null;
        }

        RectTransform canvas = GetComponent<RectTransform>();

        // Input
        Event evt = Event.current;
        // A drag that has moved the camera more than 0.2 units since the last centering, or a real
        // scroll, cancels the pending move button and the selected target. Without the distance
        // check, the camera's own centering move would dismiss the button.
        if (evt.type == EventType.MouseDrag && Vector3.Distance(_lastMoveToPosition, CameraController.position) > 0.2f ||
            evt.type == EventType.ScrollWheel && Math.Abs(evt.delta.y) > 0.01f)
        {
            if (_moveButton != null)
            {
                // Kill it
                TicketBtnGeneratorBehaviour movebutton = _moveButton.GetComponent<TicketBtnGeneratorBehaviour>();
                if (movebutton != null)
                {
                    movebutton.RemovePopUp();
                }
                _moveButton = null;
            }
            
            _objectPosition = Vector3.zero;
        } 
        else if (evt.type == EventType.MouseDown && evt.button != 1 && !GameState.Instance.DecisionAlreadyMadeInCurrentStep)
        {
            _pointerPosition = Input.mousePosition;
            _mouseIsDown = true;
        } 
        else
        {
            // Touch uses the first finger's id. Mouse uses -1, the id EventSystem expects for the
            // mouse pointer.
            int id = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            // Exceptions
            if (evt.type == EventType.MouseUp && evt.button != 1)
            {
                // Counts as a tap only if it started outside UI and moved less than 4 pixels.
                // Otherwise the stored position is zeroed, which means no pending click.
                if (_mouseIsDown && !EventSystemManager.IsPointerOverGameObject(id) &&
                    Vector2.Distance(_pointerPosition, Input.mousePosition) < 4f)
                {
                    _pointerPosition = Input.mousePosition;
                }
                else
                {
                    _pointerPosition = Vector3.zero;
                }
                _mouseIsDown = false;
                // The click is resolved in a later OnGUI event, after the release, once UI
                // selection has been updated.
                return;
            }

            // Nothing is processed while the button is held.
            if (_mouseIsDown)
            {
                return;
            }

            // Cancel any activity if it's MoveToButton clicked.
            if (EventSystemManager.currentSelectedGameObject != null && _moveButton != null &&
               (EventSystemManager.currentSelectedGameObject.name == _moveButton.name 
               || (EventSystemManager.currentSelectedGameObject.transform.parent != null 
                   && EventSystemManager.currentSelectedGameObject.transform.parent.gameObject.name == _moveButton.name)))
            {
                // A click on the move button itself, or on its direct child, must not reopen or
                // replace the button.
                return;
            }

            // Ignore UI elements
            if (EventSystemManager.IsPointerOverGameObject(id))
            {
                return;
            }

            // Vector3.zero is the no-click marker, so a genuine press at the exact screen origin
            // is ignored.
            if (!_pointerPosition.Equals(Vector3.zero))
            {
                HandlePositionClick(canvas, evt, this._pointerPosition);
            }
        }
    }

    /// <summary>
    /// Handles the position click.
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="evt"></param>.
    /// <param name="mousePosition"></param>
    void HandlePositionClick(RectTransform canvas, Event evt, Vector3 mousePosition)
    {
        // Clears the click first, so each tap is handled only once whatever the outcome.
        _pointerPosition = Vector3.zero;
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);

        // Remove existing MoveButton prefabs
        if (_moveButton != null && _moveButton.GetComponent<TicketBtnGeneratorBehaviour>())
        {
            // Kill it
            _moveButton.GetComponent<TicketBtnGeneratorBehaviour>().RemovePopUp();
            _moveButton = null;
        }

        // Raycast from the pointer
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // Do nothing
        } else
        {
            return;
        }

        // Tapping the same object twice deselects it instead of spawning the button again.
        if (_objectPosition.Equals(hit.collider.gameObject.transform.position))
        {
            _objectPosition = Vector3.zero;
            return;
        }

        _objectPosition = hit.collider.gameObject.transform.position;

        // Only objects tagged "Location" with a site the current actor may legally move to get a
        // move button. Other hits just record the selection.
        if (hit.collider.tag == "Location")
        {
            Transform child = hit.collider.gameObject.transform;

            // Compare location with phantom values, only spawn button if possible
            LocationBehaviour behaviour = hit.collider.gameObject.GetComponent<LocationBehaviour>();
            if (behaviour != null && behaviour.Site != null 
                && GameState.Instance.IsMovePossible(behaviour.Site))
            {
                // Show the move button
                Vector2 mousePos = evt.mousePosition;
                GameObject moveButton = Instantiate(MoveToButtonPrefab);

                // Center it
                Vector3 scale = moveButton.transform.localScale;
                // The modified scale is a local copy and is never assigned back, so the button
                // keeps its prefab scale.
                scale.Set(moveButton.transform.localScale.x, moveButton.transform.localScale.y, 0f);

                moveButton.transform.parent = transform;
                RectTransform rect = GetComponent<RectTransform>();
                // The button is placed at the centre of this canvas's rect, not at the tap. It is
                // rotated to face the current player.
                moveButton.transform.position = new Vector3(rect.rect.width / 2, rect.rect.height / 2);

                // Rotate
                moveButton.transform.Rotate(Vector3.forward, GameState.Instance.CurrentPlayerAxisRotation, Space.Self);

                // Assign
                moveButton.GetComponent<TicketBtnGeneratorBehaviour>().AssignedLocationBehaviour = behaviour;

                _moveButton = moveButton;

                // Center on location
                _lastMoveToPosition = new Vector3(child.position.x, CameraController.position.y, child.position.z);
                CameraMovementBehaviour cam = CameraController.gameObject.GetComponent<CameraMovementBehaviour>();

                if (cam != null)
                {
                    cam.MoveToObject(_lastMoveToPosition, false, true);
                    // Hands the button to the camera, presumably so it is removed when the camera
                    // moves elsewhere.
                    cam.ToDestroy = _moveButton;
                }
            }
        }
    }

    /// <summary>
    /// Gets the angle at which to show the gui.
    /// </summary>
    /// <returns>The angle.</returns>
    float GetAngle()
    {
        GameState state = GameState.Instance;

        // Is the phantom playing?
        if (state.CurrentActor is Phantom)
        {
            // The phantom always sees the GUI at 90 degrees. Detectives use their own seat
            // rotation.
            return 90;
        }

        return GameState.Instance.CurrentPlayerRotation;
    }
}
