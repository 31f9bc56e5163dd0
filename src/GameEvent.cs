/// <summary>
/// An event sent through EventManager: its type picks the listeners, its data goes to them.
/// </summary>
public class GameEvent
{
    public GameEventType m_Type;
    public GameEventData m_Data;
}
