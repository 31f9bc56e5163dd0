// Stand-in for the InControl plugin: InputControl, one control of a device, read from Unity's
// Input when asked. Buttons are joystick buttons (KeyCode.JoystickButtonN); sticks, triggers and
// the d-pad are the axes "joystick 1 analog N" (up and right positive). See InputDevice for the
// layout. An axis counts as pressed past 0.5; WasPressed and WasReleased of an axis compare
// with the value read in an earlier frame, so they want reading every frame.
using UnityEngine;

namespace InControl
{
    public class InputControl : IInputControl
    {
        const float k_PressThreshold = 0.5f;

        readonly KeyCode m_Button;
        readonly string m_Axis;
        readonly float m_Sign;

        float m_LastValue;
        float m_PreviousValue;
        int m_LastFrame = -1;

        public InputControlType Target { get; private set; }

        internal InputControl(InputControlType target, KeyCode button)
        {
            Target = target;
            m_Button = button;
        }

        // sign 0 reads the whole axis; 1 or -1 reads only that half, as a 0 to 1 value.
        internal InputControl(InputControlType target, string axis, float sign)
        {
            Target = target;
            m_Button = KeyCode.None;
            m_Axis = axis;
            m_Sign = sign;
        }

        float Read()
        {
            if (m_Axis == null)
            {
                return Input.GetKey(m_Button) ? 1f : 0f;
            }
            float value = Input.GetAxis(m_Axis);
            return m_Sign == 0f ? value : Mathf.Max(0f, value * m_Sign);
        }

        public float Value
        {
            get
            {
                float value = Read();
                if (Time.frameCount != m_LastFrame)
                {
                    m_PreviousValue = m_LastFrame < 0 ? value : m_LastValue;
                    m_LastFrame = Time.frameCount;
                }
                m_LastValue = value;
                return value;
            }
        }

        public bool IsPressed
        {
            get { return Mathf.Abs(Value) > k_PressThreshold; }
        }

        public bool WasPressed
        {
            get
            {
                if (m_Axis == null)
                {
                    return Input.GetKeyDown(m_Button);
                }
                bool pressed = IsPressed;
                return pressed && Mathf.Abs(m_PreviousValue) <= k_PressThreshold;
            }
        }

        public bool WasReleased
        {
            get
            {
                if (m_Axis == null)
                {
                    return Input.GetKeyUp(m_Button);
                }
                bool pressed = IsPressed;
                return !pressed && Mathf.Abs(m_PreviousValue) > k_PressThreshold;
            }
        }

        public bool HasChanged
        {
            get { return WasPressed || WasReleased; }
        }
    }
}
