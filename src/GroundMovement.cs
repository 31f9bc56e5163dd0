/*
 * Runs the character's movement on the ground. Entry needs grounding on non-climbable ground or a
 * ladder's top step, no downward input and no jump press, crouch, burning, stun or push-pull
 * toward an adjacent draggable. Horizontal velocity accelerates toward a walk or run cap under a
 * drag factor. DoUpdate derives the animation state from the controller's velocity and drives
 * smoke, footsteps and the edge sound. It then clears the drag and acceleration overrides, so
 * callers must set those on every frame they want them.
 */
using UnityEngine;

public class GroundMovement : BaseMovement
{
	[System.Serializable]
	public class MovementDetails
	{
		public float m_MaxSpeedForIdle = 0.2f;
		public float m_WalkSpeed = 3f;
		public float m_RunSpeed = 5f;
		public float m_Acceleration = 75f;
		public float m_RotationSpeedToRetrieveAxis = 10f;
		public float m_Drag = 1.15f;
		public float m_SkinSize = 0.001f;
		
		public bool m_RunEnabled = true;
		
		/// <summary>
		/// Grounded-foot count at or below which an edge counts as idle-edge. The velocity pass
		/// uses it to stop the character dead.
		/// </summary>
		public int m_MaxNumberOfGroundedFeetForIdleEdge = 1;
		public float m_MinLedgeHeightForIdleEdge = 1.2f;
		public float m_DanceTime = 1f;
	}
	
	public MovementDetails m_Movement;
	public MovementDetails m_InvincibleMovement;
	
	private float m_InitialZ = 0f;
	private float m_ZBeforeReset = 0f;
	
	private float m_DanceTimer = 0f;
	
	private bool m_InstantiateSmoke = false;
	private Transform m_InstantiatedSmoke;
	
	private float m_FootstepTimer;
	private int m_FootStepToPlay;

	/// <summary>
	/// Re-evaluated on every access, so invincibility switches the parameter set mid-movement.
	/// </summary>
	public MovementDetails Movement { get { return m_StateManager.IsInvincible ? m_InvincibleMovement : m_Movement; } }


	/// <summary>
	/// Per-frame drag override that DoUpdate resets to false.
	/// </summary>
	public bool DragForced { get; set; }
	public float ForcedDragValue { get; set; }
	public float ForcedInvincibleDragValue { get; set; }
	protected float CurrentDrag
	{
		get
		{
			if(DragForced)
				return m_StateManager.IsInvincible ? ForcedInvincibleDragValue : ForcedDragValue;
			else
				return Movement.m_Drag;
		}
	}

	public bool AccelerationForced { get; set; }
	public float ForcedAccelerationValue { get; set; }
	public float ForcedInvincibleAccelerationValue { get; set; }
	protected float CurrentAcceleration
	{
		get
		{
			if(AccelerationForced)
				return m_StateManager.IsInvincible ? ForcedInvincibleAccelerationValue : ForcedAccelerationValue;
			else
				return Movement.m_Acceleration;
		}
	}

	/// <summary>
	/// Unlike the drag and acceleration flags, DoUpdate does not reset this flag.
	/// </summary>
	public bool MaxSpeedForIdleForced { get; set; }
	public float ForcedMaxSpeedForIdleValue { get; set; }
	protected float CurrentMaxSpeedForIdle
	{
		get
		{
			if(MaxSpeedForIdleForced)
				return ForcedMaxSpeedForIdleValue;
			else
				return Movement.m_MaxSpeedForIdle;
		}
	}

	protected override void DoStart()
	{
		// Snapshot used by ReturnToInitialZ. A reset value equal to the initial Z means no return
		// is in progress.
		m_InitialZ = m_Transform.position.z;
		m_ZBeforeReset = m_InitialZ;
	}

	protected override void OnEnterMovement()
	{
		// Plays the landing sound only when the previous frame was not grounded.
		if(!m_Controller.PreviousGrounded && m_ParticlesSoundsManager != null)
		{
			m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.landingFootsteps);
		}
		
		if(m_Input != null && m_Input is NewSimpleCharacterInput)
		{
			((NewSimpleCharacterInput)m_Input).ResetRunTimer();
		}

		m_SkillEvent.m_Type = GameEventType.e_PlayerLanded;
	}

	protected override void OnExitMovement()
	{
		if(m_ParticlesSoundsManager != null)
		{
			m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_IdleEdgeSound);
		}
		if(smokeBig) smokeBig.emit = false;
		m_InstantiateSmoke = false;
		if(m_InstantiatedSmoke) m_InstantiatedSmoke.gameObject.SetActive(false);
	}

	protected override bool DoCanEnterMovement()
	{
		// Also refuses entry while push-pull is held facing a draggable on that side, so the
		// push-pull movement can take over.
		if(m_Controller.Grounded && (m_Controller.GroundedExcludeClimbables || m_CollisionManager.Ladder is TopStepPlatform) && m_Input.Y >= 0f && !m_CollisionManager.ForceCrouch && !m_StateManager.IsBurning && m_StateManager.State != CharacterState.AIRBORNE_CROUCH && !m_Input.jumpButtonDown && !m_StateManager.IsStunned && !(m_Input is NewSimpleCharacterInput && ((NewSimpleCharacterInput)m_Input).m_PushPull && (m_Controller.CurrentDirection == -1 && m_CollisionManager.LeftDraggable != null || m_Controller.CurrentDirection == 1 && m_CollisionManager.RightDraggable != null)))
		{
			return true;
		}
		return false;
	}

	protected override bool DoCanExitMovement()
	{
		// Up as well as down lets another movement take over (a ladder or rope climbed from the
		// ground); with none able to, the character stays on the ground.
		bool l_Return = !m_Controller.Grounded || m_Input.Y != 0f || m_CollisionManager.ForceCrouch || m_Input.jumpButtonDown || m_StateManager.IsBurning || m_StateManager.IsStunned || m_StateManager.IsInsideVehicleTrigger || m_Input is NewSimpleCharacterInput && ((NewSimpleCharacterInput)m_Input).m_PushPull && (m_Controller.CurrentDirection == -1 && m_CollisionManager.LeftDraggable != null || m_Controller.CurrentDirection == 1 && m_CollisionManager.RightDraggable != null);
		
		return l_Return;
	}

	protected override void DoUpdate()
	{
		if(m_StateManager.MustDance)
		{
			// A dance request starts the timer. The timer branch then takes priority over all
			// velocity-based states until it runs out.
			m_DanceTimer = Movement.m_DanceTime;
			
			m_StateManager.MustDance = false;

			m_StateManager.State = CharacterState.DANCING;
		}
		
		if(m_DanceTimer > 0f)
		{
			m_DanceTimer -= m_Controller.RealFrameTime;
			
			if(m_DanceTimer <= 0f)
			{
				m_StateManager.State = CharacterState.IDLE;
			}
		}
		else if(Mathf.Abs(m_Controller.Velocity.x) > Movement.m_WalkSpeed)
		{
			// Above walk speed counts as running. The smoke's local x is mirrored to sit behind
			// the direction of travel.
			m_StateManager.State = CharacterState.RUNNING;
			if(smokeBig) 
			{
				Vector3 l_NewSmokePosition = smokeBig.transform.localPosition;
				if(m_Controller.CurrentDirection > 0)
				{
					l_NewSmokePosition.x = -Mathf.Abs(smokeBig.transform.localPosition.x);
				}
				else
				{
					l_NewSmokePosition.x = Mathf.Abs(smokeBig.transform.localPosition.x);
				}
				smokeBig.transform.localPosition = l_NewSmokePosition;
				smokeBig.emit = true;
			}
			
			if(m_ParticlesSoundsManager != null)
			{
				m_FootstepTimer += m_Controller.RealFrameTime;
				
				// Footsteps cycle through the clip array with a wrapping index. With 3 clips it
				// plays 0, 1, 2, 0 and so on. The length check prevents indexing an empty array.
				if(m_FootstepTimer >= m_ParticlesSoundsManager.m_ParticlesSounds.footstepDurationRunning && m_ParticlesSoundsManager.m_ParticlesSounds.footsteps.Length != 0)
				{
					m_AudioSource.PlayOneShotOverride(m_ParticlesSoundsManager.m_ParticlesSounds.footsteps[m_FootStepToPlay]);
					m_FootStepToPlay++;
					m_FootStepToPlay %= m_ParticlesSoundsManager.m_ParticlesSounds.footsteps.Length;
					m_FootstepTimer = 0f;
				}
			}
		}
		else if(Mathf.Abs(m_Controller.Velocity.x) >= CurrentMaxSpeedForIdle && Mathf.Abs(m_Input.X) > 0.1f)
		{
			// Walking needs speed at or above the idle threshold plus input above 0.1. Small smoke
			// is spawned once per walking stretch and re-armed only by the idle branch or by exit.
			m_StateManager.State = CharacterState.WALKING;
			
			if(smokeBig) smokeBig.emit = false;
			if(!m_InstantiateSmoke && m_ParticlesSoundsManager != null && m_ParticlesSoundsManager.m_ParticlesSounds.smallSmoke)
			{
				m_InstantiatedSmoke = ObjectPool.Instance.Instantiate(m_ParticlesSoundsManager.m_ParticlesSounds.smallSmoke, m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.position, Quaternion.identity);
				m_InstantiatedSmoke.parent = m_Transform;
				Vector3 l_NewSmokePosition = m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.localPosition;
				if(m_Input.X > 0)
				{
					l_NewSmokePosition.x = -Mathf.Abs(m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.localPosition.x);
				}
				else
				{
					l_NewSmokePosition.x = Mathf.Abs(m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.localPosition.x);
				}
				m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.localPosition = l_NewSmokePosition;
				m_InstantiatedSmoke.position = m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.position;
				m_InstantiateSmoke = true;
			}
			
			if(m_ParticlesSoundsManager != null)
			{
				m_FootstepTimer += m_Controller.RealFrameTime;
				
				if(m_ParticlesSoundsManager.m_ParticlesSounds.footsteps.Length != 0 && m_FootstepTimer >= m_ParticlesSoundsManager.m_ParticlesSounds.footstepDurationWalking)
				{
					m_AudioSource.PlayOneShotOverride(m_ParticlesSoundsManager.m_ParticlesSounds.footsteps[m_FootStepToPlay]);
					m_FootStepToPlay++;
					m_FootStepToPlay %= m_ParticlesSoundsManager.m_ParticlesSounds.footsteps.Length;
					m_FootstepTimer = 0f;
				}
			}
		}
		else if(Mathf.Abs(m_Controller.Velocity.x) >= CurrentMaxSpeedForIdle)
		{
			// Moving without enough input counts as sliding.
			m_StateManager.State = CharacterState.SLIDING;
		}
		else
		{
			int l_MaxGroundedFeetForIdleEdge = Movement.m_MaxNumberOfGroundedFeetForIdleEdge;
			
			// Allowing one more foot once already on the edge stops the state from flickering.
			// Example: with max 1, idle-edge starts with 1 or fewer grounded feet and holds up to
			// 2.
			if(m_StateManager.State == CharacterState.IDLE_EDGE) l_MaxGroundedFeetForIdleEdge += 1;
			
			if(m_Controller.NumberOfGroundedFeet <= l_MaxGroundedFeetForIdleEdge && m_Controller.OnEdge && m_Controller.ActualLedgeHeight >= Movement.m_MinLedgeHeightForIdleEdge && !m_StateManager.OnSlipperyPlatform && !m_StateManager.OnSlidingPlatform)
			{
				m_StateManager.State = CharacterState.IDLE_EDGE;
			}
			else
			{
				m_StateManager.State = CharacterState.IDLE;
			}
			
			if(smokeBig) smokeBig.emit = false;
			m_InstantiateSmoke = false;
			if(m_InstantiatedSmoke) m_InstantiatedSmoke.gameObject.SetActive(false);
		}
		
		if(m_ParticlesSoundsManager != null)
		{
			if(m_StateManager.State == CharacterState.IDLE_EDGE)
			{
				// Loops while on the edge; any other state stops it.
				m_AudioSource.Play(m_ParticlesSoundsManager.m_ParticlesSounds.m_IdleEdgeSound, true);
			}
			else
			{
				m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_IdleEdgeSound);
			}
		}
		
		// Clears the overrides after this frame's velocity pass has read them.
		DragForced = false;
		AccelerationForced = false;
	}

	protected override void DoUpdateDirection()
	{
		if(m_Input.X != 0f)
		{
			m_Direction = (int)Mathf.Sign(m_Input.X);
		}
	}

	protected override void CalculateHorizontalVelocity()
	{
		// Dancing or being pushed zeroes x entirely.
		if(m_StateManager.State != CharacterState.DANCING && !m_StateManager.IsPushed)
		{
			float l_DeltaTime = m_Controller.RealFrameTime;
			
			// Example: drag 1.15 at dt 0.02 gives a factor of 0.977 per frame.
			float l_Drag = 1f - (CurrentDrag * l_DeltaTime);
			
			float l_Acceleration = CurrentAcceleration;
			
			float l_RunInput = m_Input != null ? m_Input.X : 0f;

			if(Movement.m_RunEnabled)
				l_RunInput *= (m_Input != null ? m_Input.RunningMultiplier : 1f);

			if(l_RunInput != 0)
			{
				bool l_Walking = false;

				if(l_RunInput > 0f && l_RunInput < 1f || l_RunInput < 0f && l_RunInput > -1f)
				{
					l_Walking = true;
				}

				// Example: v 0, dt 0.02, acceleration 75, input 1 gives 1.5, then times 0.977
				// gives 1.4655.
				float l_NewVelocity = m_Velocity.x + l_DeltaTime * l_Acceleration * l_RunInput;
				
				l_NewVelocity *= l_Drag;

				if(l_Walking)
				{
					// Moving faster than the cap in the input's direction only applies drag, so
					// speed decays to the cap instead of snapping to it.
					if(m_Velocity.x > Movement.m_WalkSpeed && l_RunInput >= 0f || m_Velocity.x < Movement.m_WalkSpeed * -1 && l_RunInput <= 0f)
					{
						m_Velocity.x = m_Velocity.x * l_Drag;
					}
					else
					{
						m_Velocity.x = l_NewVelocity;
						
						if(m_Velocity.x > Movement.m_WalkSpeed)
						{
							m_Velocity.x = Movement.m_WalkSpeed;
						}
						else if(m_Velocity.x < -1f * Movement.m_WalkSpeed)
						{
							m_Velocity.x = -1f * Movement.m_WalkSpeed;
						}
					}
				}
				else
				{
					if(m_Velocity.x > Movement.m_RunSpeed && l_RunInput >= 0f || m_Velocity.x < Movement.m_RunSpeed * -1 && l_RunInput <= 0f)
					{
						m_Velocity.x = m_Velocity.x * l_Drag;
					}
					else
					{
						m_Velocity.x = l_NewVelocity;
						
						if(m_Velocity.x > Movement.m_RunSpeed)
						{
							m_Velocity.x = Movement.m_RunSpeed;
						}
						else if(m_Velocity.x < -1f * Movement.m_RunSpeed)
						{
							m_Velocity.x = -1f * Movement.m_RunSpeed;
						}
					}
				}
			}
			else
			{
				// With no input near an edge, standing on few enough feet stops the character
				// instantly.
				if(m_Controller.OnEdge && m_Controller.NumberOfGroundedFeet <= Movement.m_MaxNumberOfGroundedFeetForIdleEdge)
				{
					m_Velocity.x = 0;
				}
				else
				{
					m_Velocity.x = m_Velocity.x * l_Drag;
				}
			}
			
			// Tiny residual speeds are zeroed so drag does not leave an endless crawl.
			if(Mathf.Abs(m_Velocity.x) < Movement.m_SkinSize)
			{
				m_Velocity.x = 0;
			}
		}
		else
		{
			m_Velocity.x = 0f;
		}
	}

	protected override void CalculateVerticalVelocity()
	{
		if(m_StateManager.State == CharacterState.RUNNING)
		{
			// The vertical velocity is forced only while running; other states leave it untouched.
			m_Velocity.y = -5.0f;
		}
	}
	
	private void ReturnToInitialZ()
	{
		// Steers back to the initial Z by turning the yaw with x velocity. Once the gap falls
		// below half the starting gap, the turn reverses to straighten out. Example: initial 0,
		// start 2, z 0.8 gives an offset of -1.
		if(Mathf.Abs(m_Transform.position.z - m_InitialZ) > 0.1f && !m_StateManager.IsPushed)
		{
			if(m_ZBeforeReset == m_InitialZ)
			{
				m_ZBeforeReset = m_Transform.position.z;
			}
			
			Vector3 m_NewEulerAngles = m_Transform.localEulerAngles;
			
			float l_RunInput = m_Input != null ? m_Input.X : 0f;
			
			// Input opposing velocity resets yaw and restarts the return from the current Z.
			// Mathf.Sign(0) is 1, so zero input counts as positive.
			if(Mathf.Sign(l_RunInput) == -Mathf.Sign(m_Velocity.x))
			{
				m_NewEulerAngles.y = 0f;
				m_ZBeforeReset = m_Transform.position.z;
			}
			
			float l_Offset = 1f;
			if(Mathf.Abs(m_Transform.position.z - m_InitialZ) < Mathf.Abs(m_ZBeforeReset - m_InitialZ) * 0.5f)
			{
				l_Offset = -1f;
			}
			
			m_NewEulerAngles.y += l_Offset * Mathf.Sign(m_ZBeforeReset - m_InitialZ) * m_Velocity.x * Movement.m_RotationSpeedToRetrieveAxis * m_Controller.RealFrameTime;
			
			m_Transform.localEulerAngles = m_NewEulerAngles;
		}
		
		if(!m_StateManager.IsPushed)
		{
			if(m_ZBeforeReset != m_InitialZ)
			{
				// Within 0.1 it snaps to the exact Z, resets the yaw and marks the return
				// finished.
				if(Mathf.Abs(m_Transform.position.z - m_InitialZ) <= 0.1f)
				{
					Vector3 m_NewPosition = m_Transform.position;
					m_NewPosition.z = m_InitialZ;
					m_Transform.position = m_NewPosition;
					m_ZBeforeReset = m_InitialZ;
					
					Vector3 m_NewEulerAngles = m_Transform.localEulerAngles;
					m_NewEulerAngles.y = 0f;
					m_Transform.localEulerAngles = m_NewEulerAngles;
				}
			}
		}
	}
	
	protected override void SideCollisionHandler()
	{
		if(m_Controller.HasHitSides)
		{
			// Counts as a wall hit when a side that was hit is not tagged NoWallCollision.
			m_StateManager.WallCollision = ((m_CollisionManager.LeftCollider != null && !m_CollisionManager.LeftCollider.CompareTag("NoWallCollision")) || (m_CollisionManager.RightCollider != null && !m_CollisionManager.RightCollider.CompareTag("NoWallCollision")));
		}
		else
		{
			// No side hits means no wall collision.
			m_StateManager.WallCollision = false;
		}
	}
}
