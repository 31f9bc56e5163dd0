// Stand-in for the InControl plugin: BindingListenOptions, what a BindingSourceListener may take
// as a new binding while it listens.
namespace InControl
{
    public class BindingListenOptions
    {
    }
}
