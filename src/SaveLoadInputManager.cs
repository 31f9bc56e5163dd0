/*
 * Persists SaveInputManager bindings in InputData.bin under the persistent data path, using
 * BinaryFormatter and the shared binder, and Delete removes a file given by full path.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoadInputManager
{
    public static string currentFilePath = "/InputData.bin";

    public static void Save(SaveInputManager data)
    {
        Save(Application.persistentDataPath + currentFilePath, data);
    }

    public static void Save(string filePath, SaveInputManager data)
    {
        Stream saveStream = null;

        if(File.Exists(filePath))
        {
            saveStream = File.Open(filePath, FileMode.Truncate);
        }
        else
        {
            saveStream = File.Open(filePath, FileMode.Append);
        }

        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder(); 
        formatter.Serialize(saveStream, data);
        saveStream.Close();
    }

    public static void Load(out SaveInputManager data)
    {
        Load(Application.persistentDataPath + currentFilePath, out data);
    }

    public static void Load(string filePath, out SaveInputManager data)
    {
        // With no file, callers get an object whose two dictionaries are null.
        data = new SaveInputManager();

        if(File.Exists(filePath))
        {
            Stream loadStream = File.Open(filePath, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            data = (SaveInputManager)formatter.Deserialize(loadStream);
            loadStream.Close();
        }
    }

    /// <summary>
    /// Takes a full path, unlike currentFilePath, which is relative to the persistent data folder.
    /// </summary>
    public static void Delete(string filePath)
    {
        File.Delete(filePath);
    }
}
