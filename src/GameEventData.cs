/// <summary>
/// Base of the data an event carries; each event type's listeners cast it to the type they expect.
/// </summary>
public class GameEventData
{
}
