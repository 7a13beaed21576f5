/*
 * Menu button actions: load a scene or quit, reopen the menu scene on a given canvas, or close
 * this menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnBackMenu : MonoBehaviour
{
    public void GoToScene(int sceneNumber)
    {
        Destroy(gameObject);
        // Negative numbers quit instead of loading a scene.
        if (sceneNumber < 0) {
            Application.Quit();
        } else {
            Application.LoadLevel(sceneNumber);
        }
    }

    public void GoToMenu(int menuNumber) {
        // The static field keeps its value across the load of scene 0.
        MenuHandler.CanvasIndex = menuNumber;
        SceneManager.LoadScene(0);
    }

    public void Cancel() {
        var scaleButton = GetComponent<ScaleButton>();
        if (scaleButton != null)
        {
            scaleButton.Collapse();
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
