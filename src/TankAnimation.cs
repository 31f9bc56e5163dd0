/*
 * Plays the tank's legacy Animation clips and sleep effects in answer to VehicleStateManager state
 * changes. UpdateStateEvent maps each new state to a clip. Update runs timers for leaving the fire
 * clip, moving from SleepBegin into the Sleep loop, and leaving SleepEnd for the clip saved in
 * m_AnimationAfterAwake. m_CurrentAnimation holds the last clip started and is copied to
 * HeroAnimation, and both play helpers skip a request for the clip already current.
 */
using UnityEngine;

public class TankAnimation : MonoBehaviour {

	private float m_SleepTimer;
	private float m_ShootTimer;

	private VehicleStateManager m_StateManager;
	private Animation m_Animation;
	private CustomAudioSource m_AudioSource;
	private EyeBlinking m_EyeBlinking;
	private EyeSwitch m_EyeSwitch;

	/// <summary>
	/// Cleared in OnEnable so the first clip requested after re-enabling is not skipped as already
	/// current.
	/// </summary>
	private string m_CurrentAnimation = string.Empty;
	private string m_AnimationAfterAwake = string.Empty;

	public AudioClip m_IdleSleepSound;
	public ParticleEmitter m_IdleSleepParticles;

	void OnEnable()
	{
		m_CurrentAnimation = string.Empty;
	}

	void Start()
	{
		m_StateManager = GetComponent<VehicleStateManager>();
		if(m_StateManager == null)
		{
			m_StateManager = GetComponentInParent<VehicleStateManager>();
		}
		if(m_StateManager != null)
		{
			m_StateManager.RegisterListener(UpdateStateEvent);
		}

		m_Animation = GetComponent<Animation>();
		m_AudioSource = GetComponentInParent<CustomAudioSource>();
		m_EyeBlinking = GetComponentInChildren<EyeBlinking>();

		m_EyeSwitch = GetComponent<EyeSwitch>();
	}

	void Update()
	{
		if(m_StateManager.State == VehicleState.e_Shooting) 
		{
			// Once the fire clip's length has elapsed while the state is still Shooting, the idle
			// clip returns and the eye scales switch back.
			if(m_ShootTimer > 0.0f)
			{
				m_ShootTimer -= FrameTimeManager.FrameTime;
				if(m_ShootTimer <= 0.0f)
				{
					CrossfadeAnimation("Tank_Idle");
					m_EyeSwitch.SwitchScales(true);
				}
			}
		}
		else if(m_StateManager.State == VehicleState.e_Sleeping) 
		{
			if(m_SleepTimer > 0.0f)
			{
				m_SleepTimer -= FrameTimeManager.FrameTime;
				// After SleepBegin has run its length, the sleep effects start and the Sleep clip
				// takes over.
				if(m_SleepTimer <= 0.0f)
				{
					EnterSleep();
					CrossfadeAnimation("Tank_Sleep");
				}
			}
		}
		else if(m_CurrentAnimation.Equals("Tank_SleepEnd") && m_SleepTimer > 0.0f) 
		{
			m_SleepTimer -= FrameTimeManager.FrameTime;
			if(m_SleepTimer <= 0.0f)
			{
				// Hurt is played outright rather than crossfaded, matching Stun.
				if(m_AnimationAfterAwake.Equals("Tank_Hurt"))
				{
					PlayAnimation(m_AnimationAfterAwake);
				}
				else
				{
					CrossfadeAnimation(m_AnimationAfterAwake);
				}
			}
		}
	}

	void UpdateStateEvent(VehicleState previousState, VehicleState currentState)
	{
		switch(currentState)
		{
			// Clears the clip name without playing anything, so the next request starts a clip.
			case VehicleState.e_None:
				m_CurrentAnimation = string.Empty;
				m_StateManager.HeroAnimation = m_CurrentAnimation;
				m_EyeSwitch.SwitchScales(true);
				break;
			case VehicleState.e_Idle:
				Idle();
				break;
			case VehicleState.e_Moving:
				Move();
				break;
			case VehicleState.e_Shooting:
				Shoot();
				break;
			case VehicleState.e_Stunned:
				Stun();
				break;
			case VehicleState.e_Sleeping:
				Sleep();
				break;
			case VehicleState.e_Jumping:
				Move();
				break;
		}
	}

	void Idle()
	{
		// Waking from either sleep clip goes through SleepEnd first; Update plays Idle once its
		// length has elapsed.
		if(m_CurrentAnimation.Equals("Tank_SleepBegin") || m_CurrentAnimation.Equals("Tank_Sleep"))
		{
			ExitSleep();
			CrossfadeAnimation("Tank_SleepEnd");
			m_SleepTimer = m_Animation["Tank_SleepEnd"].length;
			m_AnimationAfterAwake = "Tank_Idle";
		}
		else
		{
			CrossfadeAnimation("Tank_Idle");
		}
		m_EyeSwitch.SwitchScales(true);
	}

	void Move()
	{
		if(m_CurrentAnimation.Equals("Tank_SleepBegin") || m_CurrentAnimation.Equals("Tank_Sleep"))
		{
			ExitSleep();
			CrossfadeAnimation("Tank_SleepEnd");
			m_SleepTimer = m_Animation["Tank_SleepEnd"].length;
			m_AnimationAfterAwake = "Tank_Walk";
		}
		else
		{
			CrossfadeAnimation("Tank_Walk");
		}
		m_EyeSwitch.SwitchScales(true);
	}

	void Shoot()
	{
		PlayAnimation("Tank_Fire");
		m_ShootTimer = m_Animation["Tank_Fire"].length;
		m_EyeSwitch.SwitchScales(false);
	}

	void Stun()
	{
		if(m_CurrentAnimation.Equals("Tank_SleepBegin") || m_CurrentAnimation.Equals("Tank_Sleep"))
		{
			ExitSleep();
			CrossfadeAnimation("Tank_SleepEnd");
			m_SleepTimer = m_Animation["Tank_SleepEnd"].length;
			m_AnimationAfterAwake = "Tank_Hurt";
		}
		else
		{
			if(m_CurrentAnimation.Equals("Tank_Hurt"))
			{
				// A repeated hit rewinds Hurt and clears the name, so the same-clip check in
				// PlayAnimation does not skip it.
				m_Animation["Tank_Hurt"].normalizedTime = 0.0f;
				m_CurrentAnimation = string.Empty;
			}
			PlayAnimation("Tank_Hurt");
		}
		m_EyeSwitch.SwitchScales(false);
	}

	void Sleep()
	{
		CrossfadeAnimation("Tank_SleepBegin");
		m_SleepTimer = m_Animation["Tank_SleepBegin"].length;
		m_EyeSwitch.SwitchScales(true);
	}

	void EnterSleep()
	{
		m_AudioSource.Play(m_IdleSleepSound, true);
		if(m_IdleSleepParticles != null)
		{
			m_IdleSleepParticles.emit = true;
		}
		if( m_EyeBlinking != null)
		{
			m_EyeBlinking.Sleep(true);
		}
	}

	void ExitSleep()
	{
		m_AudioSource.Stop(m_IdleSleepSound);
		if(m_IdleSleepParticles != null)
		{
			m_IdleSleepParticles.emit = false;
		}		
		if( m_EyeBlinking != null)
		{
			m_EyeBlinking.Sleep(false);
		}
	}

	void CrossfadeAnimation(string animationName)
	{
		if(!m_CurrentAnimation.Equals(animationName))
		{
			// A clip missing from the Animation is ignored and leaves m_CurrentAnimation
			// unchanged.
			if(m_Animation != null && m_Animation[animationName] != null)
			{
				m_Animation.CrossFade(animationName);
				m_CurrentAnimation = animationName;
				m_StateManager.HeroAnimation = m_CurrentAnimation;
			}
		}
	}

	void PlayAnimation(string animationName)
	{
		if(!m_CurrentAnimation.Equals(animationName))
		{
			if(m_Animation != null && m_Animation[animationName] != null)
			{
				m_Animation.Play(animationName);
				m_CurrentAnimation = animationName;
				m_StateManager.HeroAnimation = m_CurrentAnimation;
			}
		}
	}

}
