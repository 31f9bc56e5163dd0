/*
 * Holds a vehicle's current VehicleState and notifies registered listeners with the previous and
 * new state on each change. Stun forces a transition, then starts a countdown, blinking, vehicle
 * knockback and a sound. When the countdown runs out, or UnStun is called, the state drops to
 * e_None and blinking stops.
 */
using UnityEngine;


public class VehicleStateManager : MonoBehaviour
{
	public AudioClip m_StunSound = null;

	// State
	public delegate void UpdateVehicleState( VehicleState previousState, VehicleState currentState );
	private UpdateVehicleState m_UpdateStateListener;
	
	private VehicleState m_CurrentState;
	public VehicleState State
	{
		get { return m_CurrentState; }
		set
		{
			// Setting the same state again is ignored unless m_ForceState is set, so a second Stun
			// while already stunned still notifies listeners.
			if ( m_ForceState || m_CurrentState != value )
			{
				m_ForceState = false;
				
				m_PreviousState = m_CurrentState;
				m_CurrentState = value;
				
				if ( m_UpdateStateListener != null )
				{
					m_UpdateStateListener(m_PreviousState, m_CurrentState);
				}
			}
		}
	}
	
	private VehicleState m_PreviousState;
	private bool m_ForceState = false;
	
	public float m_BlinkTime = 0.1f;
	public Color m_BlinkColor = Color.red;
	
	private float m_StunTimer = 0.0f;
	
	private CharacterBlink m_Blinking = null;
	private Vehicle m_Vehicle = null;

	private CustomAudioSource m_AudioSource = null;

	private string m_HeroAnimation = string.Empty;
	public string HeroAnimation
	{
		get { return m_HeroAnimation; }
		set { m_HeroAnimation = value; }
	}

	public bool Stunned
	{
		get { return m_StunTimer > 0.0f; }
	}
	
	// Initialization
	private void Start()
	{
		m_Blinking = GetComponent<CharacterBlink>();
		m_Vehicle = GetComponent<Vehicle>();
		m_AudioSource = GetComponent<CustomAudioSource>();
	}
	
	private void OnEnable()
	{
		// OnEnable runs before Start on the first enable, so m_Blinking is still null then and
		// only later re-enables stop a blink.
		State = VehicleState.e_Idle;

		if ( m_Blinking != null )
		{
			m_Blinking.StopBlink();
		}
	}
	
	private void Update()
	{
		if ( m_StunTimer > 0.0f)
		{
			m_StunTimer -= FrameTimeManager.FrameTime;
			if ( m_StunTimer <= 0.0f )
			{
				StopStun();
			}
		}
	}
	
	// Listener
	public void RegisterListener( UpdateVehicleState listener )
	{
		m_UpdateStateListener += listener;
	}
	
	public void DeregisterListener( UpdateVehicleState listener )
	{
		m_UpdateStateListener -= listener;
	}
	
	// Stun
	public void Stun( float duration, float direction )
	{
		m_ForceState = true;
		State = VehicleState.e_Stunned;

		// A duration of zero or less leaves Stunned false, and Update never calls StopStun, so the
		// state stays e_Stunned until something sets it again.
		m_StunTimer = duration;

		if ( m_Blinking != null )
		{
			m_Blinking.StartBlink(m_BlinkTime, m_BlinkColor);
		}

		if ( m_Vehicle != null )
		{
			m_Vehicle.Stun(direction);
		}

		if ( m_AudioSource != null )
		{
			m_AudioSource.PlayOneShot( m_StunSound );
		}
	}

	public void UnStun()
	{
		m_StunTimer = 0.0f;
		StopStun();
	}
	
	private void StopStun()
	{
		State = VehicleState.e_None;
		
		if ( m_Blinking != null )
		{
			m_Blinking.StopBlink();
		}
	}
}
