using Assets.Scripts.Core.Game;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveFileManager{
  /// <summary>
  /// Handles events for game state and view
  /// </summary>
  /// <param name="add">Should the event handler be added or removed</param>
  public static void ManageEventsHandler(bool add)
  {
    //Ensure that GameState isn't null
    if (GameState.Instance != null)
    {
      //Add or remove the handler that saves the game state after each step
      if (add)
      {
        // Saves after every completed step and overwrites the previous save.
        GameState.Instance.OnStepCompleted += SaveGameState;
      }
      else
      {
        // Each add subscribes again, so two adds without a remove save twice per step.
        GameState.Instance.OnStepCompleted -= SaveGameState;
      }
    }
  }

  /// <summary>
  /// Both paths start with "/" because they are appended directly to the persistent data path.
  /// </summary>
  public static readonly string SETTINGS_FILEPATH = "/settings.dat";

  public static readonly string GAME_STATE_FILEPATH = "/game.sav";

  #region Save/Load/Destroy GameState file
  public static void SaveGameState(object obj, OnStepCompletedEventArgs args)
  {
    SaveLoadFile.SaveFile(GAME_STATE_FILEPATH, GameState.Instance);
  }

  public static GameState LoadGameState()
  {
    return SaveLoadFile.LoadFile<GameState>(GAME_STATE_FILEPATH);
  }

  public static bool DestroyGameState()
  {
    return SaveLoadFile.DestroyFile(GAME_STATE_FILEPATH);
  } 
  #endregion

  #region Save/Load/Destroy Settings File

  /// <summary>
  /// Saves settings file and destroy GameState file, so the game doesn't save and truly starts from Menu when next loaded.
  /// </summary>
  public static void SaveSettingsDestroyGameState()
  {
    //Save game settings
    SaveLoadFile.SaveFile(SETTINGS_FILEPATH, GameState.Instance.Settings);
    // With the save deleted, GameStateExist returns false on the next launch.
    SaveLoadFile.DestroyFile(GAME_STATE_FILEPATH);
  }

  public static void LoadSettings()
  {
    // Settings become null when the file is missing or cannot be read.
    GameState.Instance.Settings = SaveLoadFile.LoadFile<Settings>(SETTINGS_FILEPATH);
  }

  public static bool SaveSettings()
  {
    return SaveLoadFile.SaveFile<Settings>(SETTINGS_FILEPATH, GameState.Instance.Settings);
  }  
  #endregion


  public static bool SettingsExist()
  {
    return SaveLoadFile.FileExist(SETTINGS_FILEPATH);
  }

  public static bool GameStateExist()
  {
    return SaveLoadFile.FileExist(GAME_STATE_FILEPATH);
  }
}
