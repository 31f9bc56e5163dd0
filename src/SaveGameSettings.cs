/*
 * Holds display, audio and quality settings for BinaryFormatter, using the same keys in
 * GetObjectData and in the deserialization constructor.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class SaveGameSettings : ISerializable
{
    public int m_ScreenResolution;
    public bool m_FullScreen;
    public float m_MusicVolume;
    public float m_SFXVolume;
    public int m_Quality;
    public bool m_BackgroundDepthOfField;
    public bool m_ForegroundDepthOfField;

    /// <summary>
    /// Only this constructor sets -1. SaveLoadGameSettings.Load returns such an object when no file
    /// exists, with volumes of 0 and every flag false, while a loaded file keeps its stored values.
    /// </summary>
    public SaveGameSettings()
    {
        m_ScreenResolution = -1;
    }

    public SaveGameSettings(SerializationInfo info, StreamingContext ctxt)
    {
        // Every key must exist in the file, or GetValue throws a SerializationException.
        m_ScreenResolution = (int)info.GetValue("m_ScreenResolution", typeof(int));
        m_FullScreen = (bool)info.GetValue("m_FullScreen", typeof(bool));
        m_MusicVolume = (float)info.GetValue("m_MusicVolume", typeof(float));
        m_SFXVolume = (float)info.GetValue("m_SFXVolume", typeof(float));
        m_Quality = (int)info.GetValue("m_Quality", typeof(int));
        m_BackgroundDepthOfField = (bool)info.GetValue("m_BackgroundDepthOfField", typeof(bool));
        m_ForegroundDepthOfField = (bool)info.GetValue("m_ForegroundDepthOfField", typeof(bool));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("m_ScreenResolution", m_ScreenResolution);
        info.AddValue("m_FullScreen", m_FullScreen);
        info.AddValue("m_MusicVolume", m_MusicVolume);
        info.AddValue("m_SFXVolume", m_SFXVolume);
        info.AddValue("m_Quality", m_Quality);
        info.AddValue("m_BackgroundDepthOfField", m_BackgroundDepthOfField);
        info.AddValue("m_ForegroundDepthOfField", m_ForegroundDepthOfField);
    }
}
