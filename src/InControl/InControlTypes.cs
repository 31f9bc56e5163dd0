/*
 * Input-binding types: a listener that resets and listens for a binding on a device, rejection and
 * binding-source kinds, pressed/released queries, a value-and-state source, and input range kinds.
 */
namespace InControl
{
    public interface BindingSourceListener
    {
        void Reset();
        BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
    }

    public enum BindingSourceRejectionType
    {
        None,
        DuplicateBindingOnAction,
        DuplicateBindingOnActionSet
    }

    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
        UnknownDeviceBindingSource
    }

    public interface IInputControl
    {
        bool HasChanged { get; }
        bool IsPressed { get; }
        bool WasPressed { get; }
        bool WasReleased { get; }
    }

    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);
        bool GetState(InputDevice inputDevice);
    }

    /// <summary>
    /// The ranges give each axis's span: full (-1 to 1), a half-axis, a half-line that is unbounded
    /// on one side, or Everything.
    /// </summary>
    public enum InputRangeType
    {
        None,
        MinusOneToOne,
        ZeroToOne,
        ZeroToMinusOne,
        ZeroToNegativeInfinity,
        ZeroToPositiveInfinity,
        Everything
    }
}
