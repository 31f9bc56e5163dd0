using System.Collections.Generic;
using InControl;

/// <summary>
/// Lazily created singleton giving the name a gamepad control carries on the pad in use, so the
/// controls menu shows "A" on an XBox pad and "Cross" on a PlayStation one. Pads it does not know
/// show the control's own name.
/// </summary>
public class ControllerNameManager
{
    private static ControllerNameManager s_Instance = null;

    private Dictionary<InputControlType, string> m_XBoxNames = new Dictionary<InputControlType, string>
    {
        { InputControlType.Action1, "A" },
        { InputControlType.Action2, "B" },
        { InputControlType.Action3, "X" },
        { InputControlType.Action4, "Y" },
        { InputControlType.LeftBumper, "LB" },
        { InputControlType.RightBumper, "RB" },
        { InputControlType.LeftTrigger, "LT" },
        { InputControlType.RightTrigger, "RT" },
        { InputControlType.LeftStickButton, "LS" },
        { InputControlType.RightStickButton, "RS" },
        { InputControlType.Back, "Back" },
        { InputControlType.Start, "Start" }
    };

    private Dictionary<InputControlType, string> m_PlayStationNames = new Dictionary<InputControlType, string>
    {
        { InputControlType.Action1, "Cross" },
        { InputControlType.Action2, "Circle" },
        { InputControlType.Action3, "Square" },
        { InputControlType.Action4, "Triangle" },
        { InputControlType.LeftBumper, "L1" },
        { InputControlType.RightBumper, "R1" },
        { InputControlType.LeftTrigger, "L2" },
        { InputControlType.RightTrigger, "R2" },
        { InputControlType.LeftStickButton, "L3" },
        { InputControlType.RightStickButton, "R3" },
        { InputControlType.Back, "Select" },
        { InputControlType.Start, "Start" }
    };

    private ControllerNameManager()
    {
    }

    public static ControllerNameManager Instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = new ControllerNameManager();
            }

            return s_Instance;
        }
    }

    public string GetAxisName(InputControlType control, string deviceName)
    {
        // The pad is told by its device name, e.g. "XBox 360 Controller" or "PlayStation 4
        // Controller"; the case of the letters does not matter.
        string lowerDeviceName = deviceName.ToLower();
        Dictionary<InputControlType, string> names = null;
        if(lowerDeviceName.Contains("xbox"))
        {
            names = m_XBoxNames;
        }
        else if(lowerDeviceName.Contains("playstation"))
        {
            names = m_PlayStationNames;
        }

        string name;
        if(names != null && names.TryGetValue(control, out name))
        {
            return name;
        }

        // Sticks and the d-pad are named alike on every pad, e.g. "DPadUp".
        return control.ToString();
    }
}
