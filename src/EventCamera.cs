/*
 * Runs a scripted camera move when the chosen switch is turned on. The camera eases to a target,
 * holds there, eases back to where it started, and then the event ends. While this runs, either
 * the game is paused and the listed platforms are stepped by hand with unscaled time, or the
 * follow script is disabled and the hero is stopped from running. Update only advances the
 * sequence while the UI is in the game menu state.
 */
using UnityEngine;

public class EventCamera : MonoBehaviour {

	public Switch m_Switch;

	public bool m_PausesGame = true;

	public float m_TransitionTime = 2.0f;
	public float m_TargetTime = 2.0f;

	public Transform m_TargetTransform;

	public Platform[] m_PlatformsToUpdate;

    private float m_Timer;
    private float m_Duration;
    private CameraFollow4 m_CameraFollow;
    private MonoBehaviour m_Hero;
    private MonoBehaviour m_HeroInput;
    private bool m_EventTriggered;
    private bool m_IsOnTarget;
    private Vector3 m_InitialPosition;
    private Vector3 m_OriginPosition;
    private Vector3 m_TargetPosition;

	// Use this for initialization
	void Start () {

		m_CameraFollow = FindObjectOfType<CameraFollow4>();

		m_Hero = m_CameraFollow.Player;

		if (m_Hero is RaycastCharacterController)
		{
			m_HeroInput = ((RaycastCharacterController)m_Hero).characterInput;
		}

		else
		{
			m_HeroInput = (((NewRaycastCharacterController)m_Hero).ComponentCache.RetrieveComponent<NewSimpleCharacterInput>());
		}

		EventManager.Instance.RegisterListener(GameEventType.e_SwitchInteraction,ReceiveInteractionEvent);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_EventTriggered && UIManager.Instance.m_CurrentMenu == UIManager.MenuState.e_Game)
		{
			if ( m_PausesGame )
			{
				m_Timer -= FrameTimeManager.FrameTimeIgnoreTimeScale;

				foreach( Platform platform in m_PlatformsToUpdate )
				{
					platform.ForceUpdate( FrameTimeManager.FrameTimeIgnoreTimeScale );
				}
			}
			else
			{
				m_Timer -= FrameTimeManager.FrameTime;
			}

			float t = m_Timer / m_Duration;
			
			t = Mathf.Clamp01(t);

			// The timer counts down from the duration to 0, so t goes from 1 to 0 and eased goes
			// from 0 to 1, with t 0.5 giving 0.5 and the motion slowing at both ends.
			float eased = (Mathf.Cos(t * Mathf.PI) + 1) * .5f;

			m_CameraFollow.transform.position = Vector3.Lerp(m_OriginPosition, m_TargetPosition, eased);

			// Three phases chain here: after the move out the camera holds at the target for
			// m_TargetTime, after the hold it returns over m_TransitionTime, and once it is back
			// at the start position the event ends.
			if (m_Timer <= 0)
			{
				if (m_IsOnTarget)
				{
					SetMovement(m_InitialPosition, m_TransitionTime);
					m_IsOnTarget = false;
				}

				else if (m_TargetPosition == m_InitialPosition)
				{
					TriggerEvent(false);
				}

				else
				{
					SetMovement(m_TargetTransform.position, m_TargetTime);
					m_IsOnTarget = true;
				}
			}
		}
	}

	private void ReceiveInteractionEvent(GameEventData data)
	{
		if (((SwitchEventData)data).m_Switch == m_Switch && ((SwitchEventData)data).m_SwitchedOn)
		{
			TriggerEvent(true);
			
			m_InitialPosition = m_CameraFollow.transform.position;
			
			SetMovement(m_TargetTransform.position, m_TransitionTime);
		}
	}

	private void SetMovement(Vector3 destination, float time)
	{
		m_OriginPosition = m_CameraFollow.transform.position;
		
		m_TargetPosition = destination;

		// Keeping the camera's own depth lets the return move end exactly on m_InitialPosition,
		// which the equality check in Update needs to end the event.
		m_TargetPosition.z = m_OriginPosition.z;
		
		m_Timer = time;

		m_Duration = m_Timer;
	}

	private void TriggerEvent( bool triggered )
	{
		m_EventTriggered = triggered;

		if ( m_PausesGame )
		{
			UIManager.Instance.PauseGame( triggered );
		}
		else
		{
			m_CameraFollow.enabled = !triggered;

			if (m_HeroInput is SimpleCharacterInput)
			{
				((SimpleCharacterInput)m_HeroInput).isAllowtoRun = !triggered;
			}

			else
			{
				((NewSimpleCharacterInput)m_HeroInput).isAllowtoRun = !triggered;
			}
		}
	}
}
