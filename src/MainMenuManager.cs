using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class to manage the main menu, its behaviour and its structure.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // On the main menu, Escape quits the application outright. Application.Quit has no effect
        // in the editor.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
