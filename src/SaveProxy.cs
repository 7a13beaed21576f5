/*
 * Exposes the static SaveFileManager calls as instance methods on a component, which UI events can
 * target, and passes their results back unchanged.
 */
using CatchThePhantom.Core.Game;
using UnityEngine;

public class SaveProxy : MonoBehaviour
{

    public void SaveGameState()
    {
        SaveFileManager.SaveGameState(null, null);
    }

    public GameState LoadGameState()
    {
        return SaveFileManager.LoadGameState();
    }

    public void DestroyGameState()
    {
        SaveFileManager.DestroyGameState();
    }

    public void LoadSettings()
    {
        SaveFileManager.LoadSettings();
    }

    public void SaveSettingsDestroyGameState()
    {
        SaveFileManager.SaveSettingsDestroyGameState();
    }

    public bool SaveSettings()
    {
        return SaveFileManager.SaveSettings();
    }
}
