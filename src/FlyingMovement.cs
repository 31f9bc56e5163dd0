/*
 * Runs the character's balloon flight while airborne. Entry needs a held jump that has lasted at
 * least the launch time, an expired cooldown, an unused balloon and no stun. On entry the balloon
 * is fixed for the whole flight, the character leaves any gravity field and slopes are switched
 * off. Each frame the velocity methods ease x and y toward targets set by input or by the
 * balloon's forbidden directions, and DoUpdate puts the balloon away on jump release and sets
 * BalloonState. On exit the balloon explodes, gravity and slope settings are restored and the
 * cooldown may start.
 */
using UnityEngine;

public class FlyingMovement : BaseMovement
{
	[System.Serializable]
	public class FlyingDetails
	{
		public bool m_BalloonPutAwayEnabled = true;
		public Balloon m_Balloon;
		public Balloon m_InvincibleBalloon;
		public float m_BalloonCooldown = 10f;
		public float m_BalloonLaunchTime = 0.5f;
		
		public float m_FlyingSpeed;
		public float m_BalloonBounceSpeed;
		public float m_GlidingSpeed;
		public float m_FlyingSpeedInputAcceleration;
		public float m_BalloonBounceAcceleration;
		public float m_FlyingGravityModifier;
		public float m_FlyingGravityInputModifier;
		public float m_MaxSpeedForIdle;
		public bool m_CooldownOnBalloonPutAway;
		public float m_BallonMinimumTime;
		
		public bool m_AllowFlying;
	}
	
	public FlyingDetails m_Flying;
	
	/// <summary>
	/// One-shot flag set on entry. Both velocity methods scale by the balloon's momentum factors
	/// while it is set, and CalculateVerticalVelocity clears it. The x factor only applies if the
	/// horizontal pass runs before that first vertical pass.
	/// </summary>
	private bool m_KeepMomentum = false;
	private bool m_ResetBalloonCooldown = false;
	/// <summary>
	/// Set when the player releases jump. OnExitMovement reads it, with m_ResetBalloonCooldown, to
	/// decide whether the cooldown starts.
	/// </summary>
	private bool m_BalloonBeenPutAway = false;
	private bool m_PushedBackInX = false;
	/// <summary>
	/// Slope setting saved before flight turns slopes off; OnExitMovement writes it back.
	/// </summary>
	private bool m_AllowSlope = false;
	/// <summary>
	/// Counts down the minimum flight time. The balloon cannot be put away until it reaches zero.
	/// </summary>
	private float m_MinimumTimer = 0f;
	private Balloon m_ActiveBalloon = null;
	
	/// <summary>
	/// Picks the invincible balloon while invincible; during a flight it keeps the balloon chosen
	/// on entry, even if that state changes mid-flight.
	/// </summary>
	public Balloon balloon { get { return m_ActiveBalloon != null ? m_ActiveBalloon : (m_StateManager.IsInvincible ? m_Flying.m_InvincibleBalloon : m_Flying.m_Balloon); } }
	
	protected override void DoStart()
	{
		m_AllowSlope = m_Controller.m_Slope.m_AllowSlopes;
		
		m_SkillEvent.m_Type = GameEventType.e_PlayerOpenedBalloon;
	}
	
	protected override bool DoCanEnterMovement()
	{
		// The balloon null check comes first, so a missing balloon blocks flight. Example: with a
		// 0.5 launch time, the jump must have run 0.5 s with the button still held.
		bool l_Return = (!m_StateManager.IsStunned && m_Flying.m_AllowFlying && balloon != null)
			&& !m_Controller.ActuallyGrounded
			&& m_StateManager.BalloonCooldownTimer <= 0f
			&& !m_StateManager.AlreadyUsedBalloon
			&& m_StateManager.JumpTimer >= m_Flying.m_BalloonLaunchTime
			&& m_Input.jumpButtonHeld
			&& m_StateManager.State != CharacterState.AIRBORNE_CROUCH
			;
		
		return l_Return;
	}
	
	protected override bool DoCanExitMovement()
	{
		// Flight ends once the balloon reports disabled, on a stun, or on entering a vehicle
		// trigger. It does not end on landing.
		return (!balloon.IsEnabled || m_StateManager.IsStunned || m_StateManager.IsInsideVehicleTrigger);
	}
	
	protected override void OnEnterMovement()
	{
		// Fixes the balloon before BlowUp, so the getter and every later call use this same
		// instance.
		m_ActiveBalloon = balloon;
		balloon.BlowUp();
		m_MinimumTimer = m_Flying.m_BallonMinimumTime;
		
		// Read by DoCanEnterMovement; while true, a second flight cannot start.
		m_StateManager.AlreadyUsedBalloon = true;
		
		m_StateManager.IsFlyingBalloon = true;
		
		m_StateManager.State = CharacterState.FLYING_BALLOON;
		
		m_StateManager.BalloonState = FlyingBalloonState.e_Activating;
		
		// Leaving the active field makes GravityDirection plain down for the flight.
		m_Controller.ComponentCache.RetrieveComponent<GravityFieldManager>().ExitGravityField();
		
		m_StateManager.ForceStateEvent = true;
		
		m_KeepMomentum = true;
		
		// Snapshots the current slope setting again so that whatever was set since Start is what
		// gets restored.
		m_AllowSlope = m_Controller.m_Slope.m_AllowSlopes;
		m_Controller.m_Slope.m_AllowSlopes = false;
	}
	
	protected override void OnExitMovement()
	{
		m_StateManager.ForceStateEvent = false;
		m_StateManager.IsFlyingBalloon = false;
		
		// Only a balloon that is still enabled explodes. One already disabled is left as it is.
		if(balloon != null && balloon.IsEnabled)
		{
			balloon.Explode(true);
		}
		// Clears the fixed balloon, so the next flight picks normal or invincible again.
		m_ActiveBalloon = null;
		
		// CalculateVerticalVelocity leaves this at 0 or at the flying modifier, so it must return
		// to 1 for other movements.
		m_Controller.SpecialGravityModifier = 1f;
		
		// A flight that ends without a put-away always starts the cooldown. After a put-away, the
		// cooldown starts only when m_CooldownOnBalloonPutAway is set. Example: with a 10 s
		// cooldown, release and that flag off, it is not reset.
		if(!m_BalloonBeenPutAway || m_ResetBalloonCooldown)
		{
			m_StateManager.BalloonCooldownTimer = m_Flying.m_BalloonCooldown;
		}
		
		m_ResetBalloonCooldown = false;
		m_BalloonBeenPutAway = false;
		m_Controller.m_Slope.m_AllowSlopes = m_AllowSlope;
	}
	
	protected override void CalculateHorizontalVelocity()
	{
		if(m_KeepMomentum)
			m_Velocity.x *= balloon.m_MomentumInX;
		
		// A forbidden direction of 0 means free steering. Otherwise steering needs non-zero input
		// pointing the other way. Example: forbidden +1, X = -0.5 steers, X = 0.5 or 0 pushes back
		// toward -bounce speed.
		if(balloon.m_HorizontalForbiddenDirection == 0 || (m_Input.X != 0f && Mathf.Sign(m_Input.X) != balloon.m_HorizontalForbiddenDirection))
		{
			m_PushedBackInX = false;
			// Lerp clamps t to [0,1]. Example: acceleration 5 and frame 0.02 close 10% of the gap
			// each frame.
			m_Velocity.x = Mathf.Lerp(m_Velocity.x, m_Input.MoveVector.x * m_Flying.m_FlyingSpeed, m_Controller.RealFrameTime * m_Flying.m_FlyingSpeedInputAcceleration);
		}
		else
		{
			m_PushedBackInX = true;
			m_Velocity.x = Mathf.Lerp(m_Velocity.x, -balloon.m_HorizontalForbiddenDirection * m_Flying.m_BalloonBounceSpeed, m_Controller.RealFrameTime * m_Flying.m_BalloonBounceAcceleration);
		}
		// The clamp also caps the bounce target when the bounce speed is higher than the flying
		// speed.
		m_Velocity.x = Mathf.Clamp(m_Velocity.x, -m_Flying.m_FlyingSpeed, m_Flying.m_FlyingSpeed);
	}
	
	protected override void CalculateVerticalVelocity()
	{
		if(m_KeepMomentum)
		{
			m_KeepMomentum = false;
			
			m_Velocity.y *= balloon.m_MomentumInY;
		}
		
		// Gravity is zero by default. Only the gliding branch below turns it back on.
		m_Controller.SpecialGravityModifier = 0f;
		
		if(balloon.m_VerticalForbiddenDirection == 0 || (m_Input.Y != 0f && Mathf.Sign(m_Input.Y) != balloon.m_VerticalForbiddenDirection))
		{
			// With no vertical input, a fall slower than the gliding speed gets the flying gravity
			// modifier, and a faster fall is eased back to it. Example: glide 2 gives gravity at
			// vy = -1 and a lerp toward -2 at vy = -4.
			if(m_Input.Y == 0f)
			{
				float l_GlidingSpeed = m_Flying.m_GlidingSpeed;
				
				if(m_Velocity.y >= -l_GlidingSpeed)
				{
					m_Controller.SpecialGravityModifier = m_Flying.m_FlyingGravityModifier;
				}
				else
				{
					m_Velocity.y = Mathf.Lerp(m_Velocity.y, -l_GlidingSpeed, m_Flying.m_BalloonBounceAcceleration * m_Controller.RealFrameTime);
				}
			}
			else
			{
				m_Velocity.y = Mathf.Lerp(m_Velocity.y, m_Flying.m_FlyingSpeed * m_Input.MoveVector.y, m_Controller.RealFrameTime * m_Flying.m_FlyingSpeedInputAcceleration);
			}
		}
		else
		{
			// Same push-back rule as horizontal, using the balloon's vertical forbidden direction.
			m_Velocity.y = Mathf.Lerp(m_Velocity.y, -balloon.m_VerticalForbiddenDirection * m_Flying.m_BalloonBounceSpeed, m_Controller.RealFrameTime * m_Flying.m_BalloonBounceAcceleration);
		}
		m_Velocity.y = Mathf.Clamp(m_Velocity.y, -m_Flying.m_FlyingSpeed, m_Flying.m_FlyingSpeed);
	}
	
	protected override void DoUpdate()
	{
		// Clears the flag at once when the balloon disables; DoCanExitMovement then ends the
		// movement.
		if(!balloon.IsEnabled)
		{
			m_StateManager.IsFlyingBalloon = false;
		}
		
		if(m_MinimumTimer > 0f)
		{
			m_MinimumTimer -= m_Controller.RealFrameTime;
		}
		
		// Put-away is retried on every frame that jump stays released after the minimum time.
		if(!m_Input.jumpButtonHeld && m_Flying.m_BalloonPutAwayEnabled && m_MinimumTimer <= 0f)
		{
			balloon.PutAway();
			
			m_BalloonBeenPutAway = true;
			
			if(m_Flying.m_CooldownOnBalloonPutAway)
			{
				m_ResetBalloonCooldown = true;
			}
		}
		
		// Activating holds until the balloon finishes activating. After that, x speed above the
		// idle threshold picks Forward or PushedBack, and anything slower picks Idle.
		// BalloonTransitionX marks crossing the threshold or reversing direction.
		switch(m_StateManager.BalloonState)
		{
			case FlyingBalloonState.e_Activating:
				if(!balloon.IsActivating())
				{
					m_StateManager.BalloonState = FlyingBalloonState.e_Idle;
				}
				break;
			default:
				if(Mathf.Abs(m_Velocity.x) > m_Flying.m_MaxSpeedForIdle)
				{
					if(Mathf.Abs(m_PreviousVelocity.x) < m_Flying.m_MaxSpeedForIdle || Mathf.Sign(m_PreviousVelocity.x) != Mathf.Sign(m_Velocity.x))
					{
						m_StateManager.BalloonTransitionX = true;
					}
					
					if(!m_PushedBackInX)
					{
						m_StateManager.BalloonState = FlyingBalloonState.e_Forward;
					}
					else
					{
						m_StateManager.BalloonState = FlyingBalloonState.e_PushedBack;
					}
				}
				else
				{
					m_StateManager.BalloonState = FlyingBalloonState.e_Idle;
				}
				break;
		}
		
		// Only a horizontally idle balloon is checked for vertical motion. Its y speed then picks
		// Up, Down or Idle, with BalloonTransitionY raised the same way.
		if(m_StateManager.BalloonState != FlyingBalloonState.e_Activating && m_StateManager.BalloonState == FlyingBalloonState.e_Idle)
		{
			if(Mathf.Abs(m_Velocity.y) < m_Flying.m_MaxSpeedForIdle)
			{
				m_StateManager.BalloonState = FlyingBalloonState.e_Idle;
			}
			else
			{
				if(Mathf.Abs(m_PreviousVelocity.y) < m_Flying.m_MaxSpeedForIdle || Mathf.Sign(m_PreviousVelocity.y) != Mathf.Sign(m_Velocity.y))
				{
					m_StateManager.BalloonTransitionY = true;
				}
				
				if(m_Velocity.y < 0)
				{
					m_StateManager.BalloonState = FlyingBalloonState.e_Down;
				}
				else
				{
					m_StateManager.BalloonState = FlyingBalloonState.e_Up;
				}
			}
		}
	}
	
	protected override void DoUpdateDirection()
	{
		// Facing changes only with non-zero input, so it stays as it was while no input is given.
		if(m_Input.X != 0f)
		{
			m_Direction = (int)Mathf.Sign(m_Input.X);
		}
	}
}
