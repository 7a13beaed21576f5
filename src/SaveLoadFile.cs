using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// This class handles saving and loading files via BinaryFormatter
/// </summary>
public class SaveLoadFile{
  /// <summary>
  /// Path where the files are saved
  /// </summary>
  public static string PersistanceDataPath = Application.persistentDataPath;
 

  /// <summary>
  /// Returns object from local file with given path using BinaryFormatter
  /// </summary>
  /// <typeparam name="T">Type of the returned object</typeparam>
  /// <param name="localFilePath">Path for the file</param>
  /// <returns>Loaded object</returns>
  public static T LoadFile<T>(string localFilePath) where T : class
  {
    // File does not exist
    if (!File.Exists(PersistanceDataPath + localFilePath))
    {
      return null;
    }

    try
    {
      var bf = new BinaryFormatter();
      using (var file = File.OpenRead(PersistanceDataPath + localFilePath))
      {
        var data = bf.Deserialize(file) as T;
        return data;
      }
    }
    catch (Exception ex)
    {
      Debug.LogError("Unable to load file: " + PersistanceDataPath + localFilePath + "\n Cause: " + ex.Message);
      return null;
    }
  }

  /// <summary>
  /// Saves local file in binary form or overrides existing one
  /// </summary>
  /// <typeparam name="T">Object to be saved</typeparam>
  /// <param name="localFilePath">Path for the file</param>
  /// <param name="data">Object to be saved</param>
  /// <returns>True if save succeded</returns>
  public static bool SaveFile<T>(string localFilePath, T data) where T : class
  {
    // Nothing to save
    if (data == null)
    {
      throw new NullReferenceException();
    }

    try
    {
      var bf = new BinaryFormatter();
      using (var file = File.Create(PersistanceDataPath + localFilePath))
      {
        bf.Serialize(file, data);
      }
    }
    catch (Exception ex)
    {
      Debug.LogError("Unable to save file: " + PersistanceDataPath + localFilePath + "\n Cause: " + ex.Message);
      return false;
    }

    return true;
  }

  /// <summary>
  /// Destroys local file, if it exists
  /// </summary>
  /// <param name="localFilePath">Path for the file</param>
  /// <returns>True if destruction succeded</returns>
  public static bool DestroyFile(string localFilePath)
  {
    // No path given
    if (localFilePath == null)
    {
      throw new NullReferenceException();
    }

    // File does not exist
    if (!File.Exists(PersistanceDataPath + localFilePath))
    {
      return false;
    }

    // Try to delete the file
    try
    {
      File.Delete(PersistanceDataPath + localFilePath);
    }
    catch (Exception ex)
    {
      Debug.LogError("Unable to delete file: " + PersistanceDataPath + localFilePath + "\n Cause: " + ex.Message);
      return false;
    }

    return true;
  }

  /// <summary>
  /// Checks if file exists
  /// </summary>
  /// <param name="localFilePath">Path for the file</param>
  /// <returns>True if file exists, false otherwise</returns>
  public static bool FileExist(string localFilePath)
  {
    return File.Exists(PersistanceDataPath + localFilePath);
  }
}
