using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scene's event bus. Instance is set in Awake, so scripts register in Start; the listeners
/// live as long as the scene that holds this manager, since nothing unregisters.
/// </summary>
public class EventManager : MonoBehaviour
{
    public delegate void GameEventDelegate(GameEventData data);

    private static EventManager s_Instance = null;
    public static EventManager Instance
    {
        get { return s_Instance; }
    }

    Dictionary<GameEventType, GameEventDelegate> m_Listeners = new Dictionary<GameEventType, GameEventDelegate>();

    void Awake()
    {
        s_Instance = this;
    }

    public void RegisterListener(GameEventType type, GameEventDelegate listener)
    {
        GameEventDelegate listeners;
        m_Listeners.TryGetValue(type, out listeners);
        m_Listeners[type] = listeners + listener;
    }

    /// <summary>
    /// Calls every listener of the event's type at once.
    /// </summary>
    public void SendEvent(GameEvent gameEvent)
    {
        GameEventDelegate listeners;
        if (m_Listeners.TryGetValue(gameEvent.m_Type, out listeners) && listeners != null)
        {
            listeners(gameEvent.m_Data);
        }
    }
}
