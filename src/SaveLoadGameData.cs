/*
 * Writes and reads SaveGameData with BinaryFormatter in the persistent data folder, and defines
 * the binder that every save loader uses. Load returns a fresh SaveGameData when the file is
 * missing. VersionDeserializationBinder resolves each stored type name first in this assembly,
 * then in the recorded assembly. It rejects any type that is not a primitive, enum, string, a type
 * from this assembly, or a generic collection of these.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoadGameData
{
    /// <summary>
    /// Appended to Application.persistentDataPath, hence the leading slash, and read at each call,
    /// so changing it redirects later saves and loads.
    /// </summary>
    public static string currentFilePath = "/SaveGameData.cjc";

    public static void Save(SaveGameData data)
    {
        Save(Application.persistentDataPath + currentFilePath, data);
    }

    public static void Save(string filePath, SaveGameData data)
    {
        Stream saveStream = null;

        // Truncate needs an existing file and Append creates a missing one, so writing always
        // starts on an empty file.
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

    public static void Load(out SaveGameData data)
    {
        Load(Application.persistentDataPath + currentFilePath, out data);
    }

    public static void Load(string filePath, out SaveGameData data)
    {
        data = new SaveGameData();

        if(File.Exists(filePath))
        {
            Stream loadStream = File.Open(filePath, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            data = (SaveGameData)formatter.Deserialize(loadStream);
            loadStream.Close();
        }
    }

    /// <summary>
    /// File.Delete raises no error when the file does not exist.
    /// </summary>
    public static void Delete(string filePath)
    {
        File.Delete(filePath);
    }
}

public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Returning null leaves type resolution to the formatter.
        if(!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;        
            
            // Resolve every type against the executing assembly so that saves
            // written by other builds can still be read.
            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, System.Reflection.Assembly.GetExecutingAssembly().FullName));

            if(typeToDeserialize == null)
            {
                // Falls back to the recorded assembly for types such as List<int> that are not
                // defined in this assembly.
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
            }

            // Whichever way the type was found, it must pass IsSaveDataType, otherwise
            // deserialization stops with this exception.
            if(typeToDeserialize == null || !IsSaveDataType(typeToDeserialize))
            {
                throw new SerializationException(String.Format("Type {0} is not allowed in save data.", typeName));
            }
     
            return typeToDeserialize;
        }
     
        return null;
    }

    private static bool IsSaveDataType(Type type)
    {
        // Arrays are judged by their element type, so int[] passes.
        if(type.IsArray)
        {
            return IsSaveDataType(type.GetElementType());
        }

        if(type.IsPrimitive || type.IsEnum || type == typeof(string))
        {
            return true;
        }

        // Every type compiled into the same assembly as this binder passes, the save data classes
        // among them.
        if(type.Assembly == typeof(VersionDeserializationBinder).Assembly)
        {
            return true;
        }

        // Example: Dictionary<int, List<int>> passes because it is a System.Collections.Generic
        // type from the core library, int is a primitive, and List<int> passes by the same rule.
        if(type.IsGenericType && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
        {
            foreach(Type argument in type.GetGenericArguments())
            {
                if(!IsSaveDataType(argument))
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }
}
