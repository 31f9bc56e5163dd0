using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input, by action name (see InputConstants). Each action is bound to one keyboard key,
/// read through Unity's Input, and to one control of InControl's active device; either of them
/// works the action. The bindings are the ones the key mapping menu saved (SaveLoadInputManager),
/// with the defaults below for every action the save does not bind. Created on first use.
/// </summary>
public class InputManager
{
    private static InputManager s_Instance = null;

    public static InputManager Instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = new InputManager();
            }

            return s_Instance;
        }
    }

    // Default keyboard bindings.
    private static readonly Dictionary<string, KeyCode> s_DefaultKeyMappings = new Dictionary<string, KeyCode>
    {
        { InputConstants.LEFT, KeyCode.LeftArrow },
        { InputConstants.RIGHT, KeyCode.RightArrow },
        { InputConstants.UP, KeyCode.UpArrow },
        { InputConstants.DOWN, KeyCode.DownArrow },
        { InputConstants.JUMP, KeyCode.Space },
        { InputConstants.RUN, KeyCode.LeftShift },
        { InputConstants.INTERACT, KeyCode.E },
        { InputConstants.BACK, KeyCode.Escape },
        { InputConstants.CONFIRM, KeyCode.Return },
        { InputConstants.VEHICLE_BOOSTER, KeyCode.LeftControl },
        { InputConstants.WEAPON_UP, KeyCode.W },
        { InputConstants.WEAPON_DOWN, KeyCode.S }
    };

    // Default gamepad bindings.
    private static readonly Dictionary<string, InControl.InputControlType> s_DefaultControllerMappings = new Dictionary<string, InControl.InputControlType>
    {
        { InputConstants.LEFT, InControl.InputControlType.DPadLeft },
        { InputConstants.RIGHT, InControl.InputControlType.DPadRight },
        { InputConstants.UP, InControl.InputControlType.DPadUp },
        { InputConstants.DOWN, InControl.InputControlType.DPadDown },
        { InputConstants.JUMP, InControl.InputControlType.Action1 },
        { InputConstants.RUN, InControl.InputControlType.Action3 },
        { InputConstants.INTERACT, InControl.InputControlType.Action4 },
        { InputConstants.BACK, InControl.InputControlType.Action2 },
        { InputConstants.CONFIRM, InControl.InputControlType.Action1 },
        { InputConstants.VEHICLE_BOOSTER, InControl.InputControlType.RightTrigger },
        { InputConstants.WEAPON_UP, InControl.InputControlType.RightBumper },
        { InputConstants.WEAPON_DOWN, InControl.InputControlType.LeftBumper }
    };

    private Dictionary<string, KeyCode> m_KeyMappings;
    private Dictionary<string, InControl.InputControlType> m_ControllerMappings;

    public InputManager()
    {
        m_KeyMappings = new Dictionary<string, KeyCode>(s_DefaultKeyMappings);
        m_ControllerMappings = new Dictionary<string, InControl.InputControlType>(s_DefaultControllerMappings);

        // Saved bindings replace the defaults action by action; with no file both stay null.
        SaveInputManager savedMappings;
        SaveLoadInputManager.Load(out savedMappings);
        if(savedMappings.m_Axes != null)
        {
            foreach(KeyValuePair<string, KeyCode> mapping in savedMappings.m_Axes)
            {
                m_KeyMappings[mapping.Key] = mapping.Value;
            }
        }
        if(savedMappings.m_ControllerAxes != null)
        {
            foreach(KeyValuePair<string, InControl.InputControlType> mapping in savedMappings.m_ControllerAxes)
            {
                m_ControllerMappings[mapping.Key] = mapping.Value;
            }
        }
    }

    // Whether the action's key or pad control is held.
    public bool GetButton(string action)
    {
        return Input.GetKey(GetKeyMapping(action)) || GetControl(action).IsPressed;
    }

    // Whether the action's key or pad control went down this frame.
    public bool GetButtonDown(string action)
    {
        return Input.GetKeyDown(GetKeyMapping(action)) || GetControl(action).WasPressed;
    }

    // Whether the action's key or pad control was let go this frame.
    public bool GetButtonUp(string action)
    {
        return Input.GetKeyUp(GetKeyMapping(action)) || GetControl(action).WasReleased;
    }

    /// <summary>
    /// Whether any key or button went down this frame, or any bound pad control (the sticks,
    /// d-pad and triggers are axes, which Unity's any key does not see).
    /// </summary>
    public bool AnyKeyDown
    {
        get
        {
            if(Input.anyKeyDown)
            {
                return true;
            }

            foreach(string action in m_ControllerMappings.Keys)
            {
                if(GetControl(action).WasPressed)
                {
                    return true;
                }
            }
            return false;
        }
    }

    // The key bound to the action; KeyCode.None for an unknown action.
    public KeyCode GetKeyMapping(string action)
    {
        KeyCode key;
        if(m_KeyMappings.TryGetValue(action, out key))
        {
            return key;
        }
        return KeyCode.None;
    }

    // The pad control bound to the action; InputControlType.None for an unknown action.
    public InControl.InputControlType GetControllerMapping(string action)
    {
        InControl.InputControlType control;
        if(m_ControllerMappings.TryGetValue(action, out control))
        {
            return control;
        }
        return InControl.InputControlType.None;
    }

    private InControl.InputControl GetControl(string action)
    {
        return InControl.InputManager.ActiveDevice.GetControl(GetControllerMapping(action));
    }
}
