// Stand-in for the InControl plugin: BindingSource, where an action's value comes from (see
// InputControlSource and BindingSourceListener in src/InControl/InControlTypes.cs).
namespace InControl
{
    public abstract class BindingSource : InputControlSource
    {
        public abstract float GetValue(InputDevice inputDevice);
        public abstract bool GetState(InputDevice inputDevice);
    }
}
