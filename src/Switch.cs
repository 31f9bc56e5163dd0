/*
 * Base two-state switch that other components drive through SwitchOn and SwitchOff. Each real
 * state change runs the subclass hook and broadcasts an e_SwitchInteraction event carrying this
 * switch and its new state, while requests for the current state do nothing. Every frame it calls
 * each SwitchStateHandler on the same object with the current state, then DoUpdate. It starts on,
 * and Start switches it off after DoStart, so subclasses get one DoSwitchOff at startup; a player
 * respawn also switches it off.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
	private SwitchStateHandler[] m_SwitchStateHandlers;

    private GameEvent m_SwitchEvent;
	private SwitchEventData m_SwitchEventData;

	protected bool m_SwitchedOn = true;

	private void Start()
	{
        m_SwitchEventData = new SwitchEventData();
        m_SwitchEventData.m_Switch = this;
        m_SwitchEvent = new GameEvent();
        m_SwitchEvent.m_Type = GameEventType.e_SwitchInteraction;
        // One event and data object are reused for every send, and only m_SwitchedOn is rewritten
        // each time.
        m_SwitchEvent.m_Data = m_SwitchEventData;
		m_SwitchStateHandlers = GetComponents<SwitchStateHandler>();
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, PlayerRespawnEvent);

		DoStart();

		SwitchOff();
	}

	private void Update()
	{
		if (m_SwitchStateHandlers != null)
		{
			if (m_SwitchedOn)
			{
				foreach (SwitchStateHandler switchStateHandler in m_SwitchStateHandlers)
				{
					switchStateHandler.UpdateSwitchedOn();
				}
			}
			else
			{
				foreach (SwitchStateHandler switchStateHandler in m_SwitchStateHandlers)
				{
					switchStateHandler.UpdateSwitchedOff();
				}
			}
		}

		DoUpdate();
	}

	protected virtual void DoUpdate()
	{}

	public void SwitchOn()
	{
		if (!m_SwitchedOn)
		{
			m_SwitchedOn = true;

			DoSwitchOn();

            SendEvent();
		}
	}

	public void SwitchOff()
	{
		if (m_SwitchedOn)
		{
			m_SwitchedOn = false;

			DoSwitchOff();

            SendEvent();
		}
	}

    private void SendEvent()
    {
        // The data is created in Start, so a state change made before Start runs the hook but
        // sends no event.
        if (m_SwitchEventData != null)
        {
            m_SwitchEventData.m_SwitchedOn = m_SwitchedOn;
            EventManager.Instance.SendEvent(m_SwitchEvent);
        }
    }

	protected virtual void DoStart()
	{}

	protected virtual void DoSwitchOn()
	{}

	protected virtual void DoSwitchOff()
	{}

    private void PlayerRespawnEvent(GameEventData data)
    {
        SwitchOff();
    }
}

public class SwitchEventData : PlayerEventData
{
    public bool m_SwitchedOn;
    public Switch m_Switch;
}
