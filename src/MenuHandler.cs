using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A class to Handle all the UI / Menus beside the in game menus
/// </summary>
public class MenuHandler : MonoBehaviour
{
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static MenuHandler Instance;

    /// <summary>
    /// The canvases to switch between.
    /// </summary>
    public List<GameObject> Canvases = new List<GameObject>();

    /// <summary>
    /// The current canvas
    /// </summary>
    public GameObject CurrentCanvas;

    /// <summary>
    /// The canvas the player has opted to switch to.
    /// </summary>
    public static int CanvasIndex;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // The first instance becomes the singleton and opens the requested canvas. Later instances
        // copy its canvases so that every SwapCanvas call acts on the singleton.
        if (Instance == null)
        {
            // Singleton
            Instance = this;

            // CanvasIndex is -1 after any swap, so a fresh start without a new request falls back
            // to canvas 0.
            CanvasIndex = Mathf.Max(0, CanvasIndex);
            SwapCanvas(CanvasIndex);
        }
        else
        {
            // Remain consistant with the already active GUI.
            this.Canvases = Instance.Canvases;
            this.CurrentCanvas = Instance.CurrentCanvas;
        }
    }

    /// <summary>
    /// Exit the game
    /// </summary>
    public void Exit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    /// <summary>
    /// Load a new game and change to game scene
    /// </summary>
    /// <param name="async">Whether or not to load asynchronously.</param>
    public void NewGame(bool async = false)
    {
        // Destroy eventual old records
        SaveFileManager.DestroyGameState();

        // Scene index 1 is the game scene in build order. NewGame clears the saved state first.
        // LoadGame does not, so it reuses the existing state.
        if (async)
        {
            SceneManager.LoadSceneAsync(1);
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Load a saved game and change to game scene
    /// </summary>
    /// <param name="async">Whether or not to load asynchronously.</param>
    public void LoadGame(bool async = false)
    {
        if (async)
        {
            SceneManager.LoadSceneAsync(1);
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Swaps the canvases according to the index provided by the UI element.
    /// </summary>
    /// <param name="index">The canvas to be loaded from <see cref="Canvases"/></param>
    public void SwapCanvas(int index)
    {
        // An index past the end is ignored. A negative index is not checked here.
        if (Instance.Canvases == null || Instance.Canvases.Count <= index)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so the old and new canvas exist together
        // for one frame.
        Destroy(Instance.CurrentCanvas);
        Instance.CurrentCanvas = Instantiate(Instance.Canvases[index]);
        // Consumes the request so a later Start does not reopen the same canvas.
        CanvasIndex = -1;
    }

    /// <summary>
    /// Activates/Deactivates the given object.
    /// </summary>
    /// <param name="objectoToBeActivated">Object to be activated</param>
    /// <param name="activate">If set to <c>true</c> activate.</param>
    public static void ActivateObject(GameObject objectoToBeActivated, bool activate)
    {
        // A null object is skipped silently, so UI bindings may pass nothing.
        if (objectoToBeActivated != null)
        {
            objectoToBeActivated.SetActive(activate);
        }
    }
}
