using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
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
      // A missing file returns null without logging.
      return null;
    }

    // Any read, type or format failure is logged and returns null, so callers cannot tell a
    // corrupt file from a missing one.
    try
    {
      var bf = new BinaryFormatter();
      // The binder must be set before Deserialize so that every type in the file is checked.
      bf.Binder = new SavedTypesBinder();
      using (var file = File.OpenRead(PersistanceDataPath + localFilePath))
      {
        // "as T" yields null when the file holds some other type.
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
      // Null data throws instead of returning false.
      throw new NullReferenceException();
    }

    try
    {
      var bf = new BinaryFormatter();
      // File.Create truncates an existing file before anything is written.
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
      // A missing file returns false, the same as a failed delete.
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

  /// <summary>
  /// Lets a loaded file hold only the game's own types and the values and collections they are
  /// made of; any other type stops the load.
  /// </summary>
  private class SavedTypesBinder : SerializationBinder
  {
    /// <summary>
    /// The default comparer types are generic, e.g. for int, and Dictionary stores its comparer.
    /// Their definitions are looked up because they cannot be named directly.
    /// </summary>
    private static readonly Type[] Collections =
    {
      typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(ReadOnlyCollection<>),
      EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition(),
      EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition()
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
      // throwOnError is true, so an unknown type name raises and the load stops.
      var type = Type.GetType(typeName + ", " + assemblyName, true);
      if (!IsSaved(type))
      {
        throw new SerializationException("Type " + type + " is not part of a saved game");
      }
      return type;
    }

    private static bool IsSaved(Type type)
    {
      if (type.IsArray)
      {
        // Arrays are judged by element type, so int[][] is checked down to int.
        return IsSaved(type.GetElementType());
      }
      if (type.IsGenericType)
      {
        var definition = type.GetGenericTypeDefinition();
        // Both the definition and every argument must pass: List<string> passes, but List<Type>
        // fails.
        return (IsGame(definition) || Collections.Contains(definition)) && type.GetGenericArguments().All(IsSaved);
      }
      // Enums and primitives pass from any assembly.
      return IsGame(type) || type.IsPrimitive || type.IsEnum || type == typeof(string);
    }

    private static bool IsGame(Type type)
    {
      // Only types in the same assembly as SaveLoadFile count as game types.
      return type.Assembly == typeof(SaveLoadFile).Assembly;
    }
  }
}
