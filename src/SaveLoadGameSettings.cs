/*
 * Saves and loads SaveGameSettings in GameSettings.bin under the persistent data path, using
 * BinaryFormatter and the shared VersionDeserializationBinder.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoadGameSettings
{
    public static string currentFilePath = "/GameSettings.bin";

    public static void Save(SaveGameSettings data)
    {
        Save(Application.persistentDataPath + currentFilePath, data);
    }

    public static void Save(string filePath, SaveGameSettings data)
    {
        Stream saveStream = null;

        // An existing file is truncated and a missing one is created, so a shorter save leaves
        // none of the older file's bytes behind.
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

    public static void Load(out SaveGameSettings data)
    {
        Load(Application.persistentDataPath + currentFilePath, out data);
    }

    public static void Load(string filePath, out SaveGameSettings data)
    {
        // Default settings are returned when no file exists, and a damaged file makes Deserialize
        // throw instead.
        data = new SaveGameSettings();

        if(File.Exists(filePath))
        {
            Stream loadStream = File.Open(filePath, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            data = (SaveGameSettings)formatter.Deserialize(loadStream);
            loadStream.Close();
        }
    }
}
