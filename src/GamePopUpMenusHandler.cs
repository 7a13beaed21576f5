using System;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Class to handle all the GamePopUpMenus
/// </summary>
public class GamePopUpMenusHandler : MonoBehaviour
{
    /// <summary>
    /// The quit overlay prefab
    /// </summary>
    public GameObject QuitOverlayPrefab;

    /// <summary>
    /// The rules overlay, holding the rules text, scroll menu etc.
    /// </summary>
    public PlayerGlobalHandler RulesGameObject;

    /// <summary>
    /// The tool tip overlays prefab
    /// </summary>
    public GameObject ToolTipPrefab;

    /// <summary>
    /// The phantom turn overlay prefab
    /// </summary>
    public GameObject PhantomTurnPrefab;

    /// <summary>
    /// The phantom victory prefab
    /// </summary>
    public GameObject PhantomWon;

    /// <summary>
    /// The phantom loss prefab
    /// </summary>
    public GameObject PhantomLost;

    /// <summary>
    /// The camera control.
    /// </summary>
    public CameraMovementBehaviour CameraControl;

    /// <summary>
    /// Whether or not the camera movement should be locked.
    /// </summary>
    public bool Locked;

    /// <summary>
    /// The current quit overlay, delailing the exit question
    /// </summary>
    private GameObject _quitOverlay;


    /// <summary>
    /// Boolean to indicate whether or not the phantom overlay has been shown.
    /// </summary>
    private bool _phantomOverlayAlreadyShown;

    /// <summary>
    /// Boolean indicating whether or not the game ended.
    /// </summary>
    private bool _end;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Subscribes to step completion so the end-of-game check runs after every step. Must be
        // paired with the removal in OnDestroy, or the singleton game state keeps a reference to a
        // destroyed handler.
        AddEventHandler(true);
    }

    // Remove the event handler when destroyed
    private void OnDestroy()
    {
        AddEventHandler(false);
    }

    // Update is called once per frame
    private void Update ()
    {
        // Once an end overlay is shown, all further locking, escape handling and phantom overlays
        // stop for the lifetime of this object.
        if (_end)
        {
            return;
        }

        // The lock state is pushed to the camera before it is recomputed below, so the camera
        // follows the value from the previous frame.
        if (CameraControl != null)
        {
            CameraControl.Locked = Locked;
        }

        // Lock if needed
        foreach (PhantomSlipController controller in GetComponentsInChildren<PhantomSlipController>())
        {
            // Any locked slip controller among the children locks the camera and skips escape
            // handling and the phantom overlay for this frame.
            if (controller.Locked)
            {
                Locked = true;
                return;
            }
        }

        Locked = false;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            InvokeExit();
        }

        // The overlay is shown once per phantom turn. The flag resets only when another actor is
        // current, so consecutive phantom frames never stack overlays.
        if (GameState.Instance.CurrentActor is Phantom)
        {
            if (!this._phantomOverlayAlreadyShown)
            {
                // Show the overlay
                var phantomTurnGui = Instantiate(PhantomTurnPrefab);

                // Scale
                ScaleToCanvas scale = phantomTurnGui.GetComponentInChildren<ScaleToCanvas>();
                if (scale != null)
                {
                    // Sizes the overlay against this handler's rect rather than its own parent.
                    scale.Rect = GetComponent<RectTransform>();
                }

                // Passing false keeps the prefab's local layout instead of preserving its world
                // position.
                phantomTurnGui.transform.SetParent(this.transform, false);

                this._phantomOverlayAlreadyShown = true;
            }
        }
        else
        {
            _phantomOverlayAlreadyShown = false;
        }
    }

#region OnClick

    /// <summary>
    /// Invoke the quit menu
    /// </summary>
    public void InvokeMenu()
    {
        // Remove move to button if active
        var moveTo = this.transform.Find("GUI_MoveToButton(Clone)");
        // A pending move button would otherwise stay active underneath the rules overlay.
        if (moveTo != null)
        {
            Destroy(moveTo.gameObject);
        }

        RulesGameObject.Expand();
    }

    /// <summary>
    /// Invoke the exit game window.
    /// </summary>
    public void InvokeExit()
    {
        // Remove move to button if active
        var moveTo = this.transform.Find("GUI_MoveToButton(Clone)");
        if (moveTo != null)
        {
            Destroy(moveTo.gameObject);
        }

        // Acts as a toggle: the first call opens the quit overlay, the second collapses it. The
        // field is cleared immediately, and ScaleButton is left to remove the object.
        if (_quitOverlay == null)
        {
            _quitOverlay = Instantiate(QuitOverlayPrefab);
            _quitOverlay.transform.SetParent(this.transform, false);
        }
        else
        {
            // Invoke scale
            _quitOverlay.GetComponent<ScaleButton>().Collapse();
            _quitOverlay = null;
        }
    }

    /// <summary>
    /// Adds the event handler.
    /// </summary>
    /// <param name="add">If set to <c>true</c> add, otherwise remove.</param>
    private void AddEventHandler(bool add)
    {
        if (add)
        {
            // TestEndGame may fire on every completed step. The detective win is checked first, so
            // if both conditions hold, the phantom-lost screen wins.
            GameState.Instance.OnStepCompleted += TestEndGame;
        }
        else
        {
            GameState.Instance.OnStepCompleted -= TestEndGame;
        }
    }

    /// <summary>
    /// Tests whether the end conditions are met
    /// </summary>
    /// <param name="obj">Sender</param>
    /// <param name="args">Args.</param>
    private void TestEndGame(object obj, OnStepCompletedEventArgs args)
    {
        if (GameState.Instance.HasDetectiveWon())
        {
            // Show appropiate message
            GameObject end = Instantiate(PhantomLost);
            end.transform.SetParent(this.transform, false);
            // Each end overlay is instantiated on every step that satisfies a condition. Update
            // stops after this, but the event does not.
            _end = true;
        }
        else if (GameState.Instance.HasPhantomWon())
        {
            // Show appropiate message
            GameObject end = Instantiate(PhantomWon);
            end.transform.SetParent(this.transform, false);
            _end = true;
        }
    }

#endregion
}
