// Stand-in for the InControl plugin: InputDevice, a gamepad read from Unity's Input (which the
// engine stand-in's host sets). The layout, as Unity gives a common gamepad:
// Action1-4 = joystick buttons 0-3, LeftBumper 4, RightBumper 5, Back 6, Start 7,
// LeftStickButton 8, RightStickButton 9; axes "joystick 1 analog N": left stick X 0, Y 1,
// right stick X 3, Y 4, d-pad X 5, Y 6, left trigger 8, right trigger 9.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        readonly Dictionary<InputControlType, InputControl> m_Controls = new Dictionary<InputControlType, InputControl>();

        public string Name { get; protected set; }

        public InputDevice(string name)
        {
            Name = name;
            AddButton(InputControlType.Action1, KeyCode.JoystickButton0);
            AddButton(InputControlType.Action2, KeyCode.JoystickButton1);
            AddButton(InputControlType.Action3, KeyCode.JoystickButton2);
            AddButton(InputControlType.Action4, KeyCode.JoystickButton3);
            AddButton(InputControlType.LeftBumper, KeyCode.JoystickButton4);
            AddButton(InputControlType.RightBumper, KeyCode.JoystickButton5);
            AddButton(InputControlType.Back, KeyCode.JoystickButton6);
            AddButton(InputControlType.Start, KeyCode.JoystickButton7);
            AddButton(InputControlType.LeftStickButton, KeyCode.JoystickButton8);
            AddButton(InputControlType.RightStickButton, KeyCode.JoystickButton9);
            AddStick(InputControlType.LeftStickX, InputControlType.LeftStickLeft, InputControlType.LeftStickRight, 0);
            AddStick(InputControlType.LeftStickY, InputControlType.LeftStickDown, InputControlType.LeftStickUp, 1);
            AddStick(InputControlType.RightStickX, InputControlType.RightStickLeft, InputControlType.RightStickRight, 3);
            AddStick(InputControlType.RightStickY, InputControlType.RightStickDown, InputControlType.RightStickUp, 4);
            AddStick(InputControlType.DPadX, InputControlType.DPadLeft, InputControlType.DPadRight, 5);
            AddStick(InputControlType.DPadY, InputControlType.DPadDown, InputControlType.DPadUp, 6);
            m_Controls[InputControlType.LeftTrigger] = new InputControl(InputControlType.LeftTrigger, Axis(8), 1f);
            m_Controls[InputControlType.RightTrigger] = new InputControl(InputControlType.RightTrigger, Axis(9), 1f);
        }

        static string Axis(int index)
        {
            return "joystick 1 analog " + index;
        }

        void AddButton(InputControlType type, KeyCode button)
        {
            m_Controls[type] = new InputControl(type, button);
        }

        void AddStick(InputControlType whole, InputControlType negative, InputControlType positive, int axis)
        {
            m_Controls[whole] = new InputControl(whole, Axis(axis), 0f);
            m_Controls[negative] = new InputControl(negative, Axis(axis), -1f);
            m_Controls[positive] = new InputControl(positive, Axis(axis), 1f);
        }

        // The control of that type; None gives a control that is never pressed.
        public InputControl GetControl(InputControlType type)
        {
            InputControl control;
            if (!m_Controls.TryGetValue(type, out control))
            {
                control = new InputControl(type, KeyCode.None);
                m_Controls[type] = control;
            }
            return control;
        }

        internal void SetName(string name)
        {
            Name = name;
        }
    }
}
