/*
 * Persists SaveProfileData, the list of profile names, in ProfileData.bin under the persistent
 * data path, using BinaryFormatter and the shared binder.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoadProfileData
{
    public static string currentFilePath = "/ProfileData.bin";

    public static void Save(SaveProfileData data)
    {
        Save(Application.persistentDataPath + currentFilePath, data);
    }

    public static void Save(string filePath, SaveProfileData data)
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

    public static void Load(out SaveProfileData data)
    {
        Load(Application.persistentDataPath + currentFilePath, out data);
    }

    /// <summary>
    /// Unlike the other loaders, the default object is created only in the missing-file branch, but
    /// the out parameter is assigned on both paths.
    /// </summary>
    public static void Load(string filePath, out SaveProfileData data)
    {
        if(File.Exists(filePath))
        {
            Stream loadStream = File.Open(filePath, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            data = (SaveProfileData)formatter.Deserialize(loadStream);
            loadStream.Close();
        }
        else
        {
            // The new object's m_ProfileNames is null, which ProfileManager.LoadData treats as no
            // stored names.
            data = new SaveProfileData();
        }
    }
}
