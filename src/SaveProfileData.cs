/*
 * Wraps the profile name list so BinaryFormatter can write it under the key m_ProfileNames, and
 * the parameterless constructor leaves the list null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class SaveProfileData : ISerializable
{
    public List<string> m_ProfileNames;

    public SaveProfileData() {}

    public SaveProfileData(SerializationInfo info, StreamingContext ctxt)
    {
        m_ProfileNames = (List<string>)info.GetValue("m_ProfileNames", typeof(List<string>));

    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("m_ProfileNames", m_ProfileNames);
    }
}
