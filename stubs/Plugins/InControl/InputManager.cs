// Stand-in for the InControl plugin: InputManager (InControl.InputManager, not the game's own
// global InputManager), giving the device in use. There is one, read from Unity's Input, named
// after the first joystick Unity reports, or "None" when it reports none.
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        static readonly InputDevice s_Device = new InputDevice("None");

        public static InputDevice ActiveDevice
        {
            get
            {
                string name = "None";
                foreach (string joystick in Input.GetJoystickNames())
                {
                    if (!string.IsNullOrEmpty(joystick))
                    {
                        name = joystick;
                        break;
                    }
                }
                s_Device.SetName(name);
                return s_Device;
            }
        }
    }
}
