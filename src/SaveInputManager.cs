/*
 * Stores key bindings by name, with keyboard bindings as Unity KeyCode values and controller
 * bindings as InControl InputControlType values, serialized under matching keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using InControl;

[Serializable]
public class SaveInputManager : ISerializable
{
    /// <summary>
    /// Both value types are enums, which the binder's IsSaveDataType accepts.
    /// </summary>
    public Dictionary<string, UnityEngine.KeyCode> m_Axes;
    public Dictionary<string, InputControlType> m_ControllerAxes;

    public SaveInputManager(){}

    public SaveInputManager(SerializationInfo info, StreamingContext ctxt)
    {
        m_Axes = (Dictionary<string, UnityEngine.KeyCode>)info.GetValue("m_Axes", typeof(Dictionary<string, UnityEngine.KeyCode>));
        m_ControllerAxes = (Dictionary<string, InputControlType>)info.GetValue("m_ControllerAxes", typeof(Dictionary<string, InputControlType>));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("m_Axes", m_Axes);
        info.AddValue("m_ControllerAxes", m_ControllerAxes);
    }
}
