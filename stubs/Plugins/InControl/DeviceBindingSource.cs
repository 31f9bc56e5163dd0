// Stand-in for the InControl plugin: DeviceBindingSource, a binding to one control of a device.
namespace InControl
{
    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; private set; }

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name
        {
            get { return Control.ToString(); }
        }

        public override string DeviceName
        {
            get { return InputManager.ActiveDevice.Name; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        public override float GetValue(InputDevice inputDevice)
        {
            return inputDevice == null ? 0f : inputDevice.GetControl(Control).Value;
        }

        public override bool GetState(InputDevice inputDevice)
        {
            return inputDevice != null && inputDevice.GetControl(Control).IsPressed;
        }
    }
}
