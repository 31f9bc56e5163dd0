using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input, by action name (see InputConstants). Each action is bound to one keyboard key,
/// read through Unity's Input, and to one control of InControl's active device; either of them
/// works the action. The bindings are the ones the key mapping menu saved (SaveLoadInputManager),
/// with the defaults below for every action the save does not bind; the menu changes them here, so
/// a new binding works at once. Created on first use.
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

    private InputManager()
    {
        LoadBindings();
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

    /// <summary>
    /// Binds the action to the key, for the game at once; SaveBindings keeps it for the next start.
    /// </summary>
    public void SetKeyMapping(string action, KeyCode key)
    {
        m_KeyMappings[action] = key;
    }

    /// <summary>
    /// Binds the action to the pad control, for the game at once; SaveBindings keeps it for the next
    /// start.
    /// </summary>
    public void SetControllerMapping(string action, InControl.InputControlType control)
    {
        m_ControllerMappings[action] = control;
    }

    // Every keyboard binding back to its default.
    public void ResetKeyMappings()
    {
        m_KeyMappings = new Dictionary<string, KeyCode>(s_DefaultKeyMappings);
    }

    // Every pad binding back to its default.
    public void ResetControllerMappings()
    {
        m_ControllerMappings = new Dictionary<string, InControl.InputControlType>(s_DefaultControllerMappings);
    }

    /// <summary>
    /// Writes every binding to the bindings file, which the next InputManager reads.
    /// </summary>
    public void SaveBindings()
    {
        SaveInputManager data = new SaveInputManager();
        data.m_Axes = new Dictionary<string, KeyCode>(m_KeyMappings);
        data.m_ControllerAxes = new Dictionary<string, InControl.InputControlType>(m_ControllerMappings);

        SaveLoadInputManager.Save(data);
    }

    /// <summary>
    /// Goes back to the bindings as saved, dropping any change made since.
    /// </summary>
    public void LoadBindings()
    {
        ResetKeyMappings();
        ResetControllerMappings();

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

    private InControl.InputControl GetControl(string action)
    {
        return InControl.InputManager.ActiveDevice.GetControl(GetControllerMapping(action));
    }
}
