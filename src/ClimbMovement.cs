using UnityEngine;
using System;

/// <summary>
/// Climbing behaviour for both ladders and ropes. A rope takes priority whenever both are detected.
/// </summary>
public class ClimbMovement : BaseMovement{

	/// <summary>
	/// Details regarding the character climb behaviour.
	/// </summary>
	public ClimbDetails m_ClimbDetails;
	
	/// <summary>
	/// Reference to the ladder or rope currently climbing.
	/// </summary>
	private Platform m_Climbable;
	
	/// <summary>
	/// Timer for the time climbing from teh ladder top, to decide what to do after that animation is over. 
	/// </summary>
	private float m_ClimbTopTimer;
	
	/// <summary>
	/// Flag that decides whether we want to move the player down by the climb offset value.
	/// </summary>
	private bool m_MovePlayerDown;
	
	/// <summary>
	/// Used to know when the y input changes to trigger "just pressed" event.
	/// </summary>
	private float m_PreviousInputY;
	
	/// <summary>
	/// Number of feet colliders grounded in the previous check frame.
	/// </summary> 
	private int m_PreviousGroundedFeet;
	
	/// <summary>
	/// The forbidden progression direction when climbing the ladder after we have exitted it the direction is pressed 
	/// </summary>
	private int m_ForbiddenDirection;
	
	/// <summary>
	/// The vertical offset when climbing the rope.
	/// </summary>
	private float m_VerticalOffset;

	#region KGF_DLL_MODIF
	/// <summary>
	/// Serialisable class that stores the climb details.
	/// </summary>
	[Serializable]
	public class ClimbDetails
	{

		/// <summary>
		/// Whether player is allowed to climb. 
		/// </summary>
		public bool m_AllowClimbing = true;
		
		/// <summary>
		/// Speed that the player climbs.
		/// </summary>
		public float m_Speed = 2.5f;
		
		/// <summary>
		/// Amount of feet colliders that need to be grounded for the character to exit the ladder when moving to a direction.
		/// </summary>
		public int m_CollidersRequired = 3;
		
		/// <summary>
		/// The velocity modifier when climbing the rope.
		/// </summary>
		public float m_RopeVelocityFactor = 1.33f;

		/// <summary>
		/// The amount of swing force the character uses periodically to make the rope swing.
		/// </summary>
		public float m_RopeSwingForce = 1.5f;

		/// <summary>
		/// The time taking to climb the top of the ladder.
		/// </summary>
		public float m_ClimbTopAnimationTime = 1.5f;

		/// <summary>
		/// The time taking to get down the top step of the ladder.
		/// </summary>
		public float m_ClimbTopDownAnimationTime = 1.5f;
		
		/// <summary>
		/// The offset when climbing from the top to avoid being caught in the wall.
		/// </summary>
		public Vector3 m_ClimbOffset;

		/// <summary>
		/// Automatically grip the rope just by jumping on it.
		/// </summary>
		public bool m_AutoStickRope;
		
		/// <summary>
		/// Automatically grip the ladder just by jumping on it.
		/// </summary>
		public bool m_AutoStickLadder;

		/// <summary>
		/// How much time to ignore the ladder after jump off it.
		/// </summary>
		public float m_ClimbIgnoreTimeAfterJump;

		/// <summary>
		/// The horizontal jump speed.
		/// </summary>
		public float m_HorizontalJumpSpeed = 10f;

		/// <summary>
		/// The <see cref="ClimbMovement.ClimbDetails"/> jump velocity.
		/// </summary>
		public float m_JumpVelocity;
		#endregion KGF_DLL_MODIF
	}
	
	/// <summary>
	/// Tells if we can enter now in this movement behaviours.
	/// </summary>
	/// <returns>Whether the movement can now be enttered</returns>	
	protected override bool DoCanEnterMovement()
	{	
		// A rope is entered on auto-stick or on up input. A ladder needs m_CollidersRequired
		// grounded feet and then depends on where it is entered. At a TopStepPlatform only down
		// input enters it, for climbing down from the top. Anywhere else on the ladder it takes
		// auto-stick or up input.
		bool result = m_ClimbDetails.m_AllowClimbing && m_StateManager.ClimbBlockTimer <= 0 && !m_StateManager.IsStunned
			 && ((m_CollisionManager.Rope != null && (m_ClimbDetails.m_AutoStickRope || m_Input.Y > 0))
			 || ((m_CollisionManager.Ladder != null && m_Controller.NumberOfGroundedFeet >= m_ClimbDetails.m_CollidersRequired) 
			 && ((m_CollisionManager.Ladder is TopStepPlatform && m_Input.Y < 0) || (!(m_CollisionManager.Ladder is TopStepPlatform) && (m_ClimbDetails.m_AutoStickLadder || m_Input.Y > 0)))));
		
		return result;
	}
	
	/// <summary>
	/// Tells if we can exit now this movement behaviour.
	/// </summary>
	/// <returns>Whether we can now exit this movement behaviour</returns>	
	protected override bool DoCanExitMovement()
	{		
		// The && binds tighter than ||, so the ladder tests apply only while no rope is held.
		// Stun, a vehicle trigger or a jump press exit from either one.
		return m_StateManager.IsStunned || m_StateManager.IsInsideVehicleTrigger || m_CollisionManager.Rope == null && ((m_CollisionManager.Ladder == null) 
				|| ((m_CollisionManager.Ladder is TopStepPlatform) && m_ClimbTopTimer <= 0 && m_Input.Y >= 0)) || m_Input.jumpButtonDown; 
	}

	/// <summary>
	/// Does what is needed when entering this movement behaviours.
	/// </summary>
	protected override void OnEnterMovement()
	{
		// Gravity is turned off while climbing and restored to 1 in OnExitMovement.
		m_Controller.SpecialGravityModifier = 0;
		m_StateManager.IsClimbing = true;
		
		// This must run before the TopStepPlatform check below, which reads m_Climbable.
		GetClimbable();

		//Check if we are moving down the ladder top
		if(m_Climbable is TopStepPlatform && m_Input.Y < 0)
		{
			//Start the climb top down behaviour
			m_StateManager.State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
			m_ClimbTopTimer = m_ClimbDetails.m_ClimbTopDownAnimationTime;
			// The offset is applied on the next DoUpdate rather than here.
			m_MovePlayerDown = true;
		}
		
		if(m_Climbable is Rope)
		{
			m_SkillEvent.m_Type = GameEventType.e_PlayerMountedRope;
			// Rope rotation is driven by ManageRope copying the rope's up vector, so the
			// controller's own rotation is paused.
			m_Controller.AllowUpdateRotation = false;
		}
		else
		{
			m_SkillEvent.m_Type = GameEventType.e_PlayerMountedLadder;
		}
	}

	/// <summary>
	/// Does what is needed when exitting this movement behaviours.
	/// </summary>
	protected override void OnExitMovement()
	{
		m_Controller.SpecialGravityModifier = 1;
		m_StateManager.IsClimbing = false;

		//Check if the player jumped off
		if(m_Input.jumpButtonDown)
		{
			if(m_Climbable is Ladder)
			{
				//Check that we are not moving forwards or not moving horizontally
				if(m_ForbiddenDirection == 0 || m_Input.X == 0)
				{
					//Set the block timer high so it does not enter again
					m_StateManager.ClimbBlockTimer = float.PositiveInfinity;
					m_StateManager.JumpFromClimbable = false;
					m_StateManager.HorizontalClimbableJumpSpeed = 0;
				}
				else if(Mathf.Sign(m_Input.X) == m_ForbiddenDirection)
				{
					//Set the time when to enter it again, so the player can jump off the ladder top 
					m_StateManager.ClimbBlockTimer = m_ClimbDetails.m_ClimbIgnoreTimeAfterJump;
					m_StateManager.JumpFromClimbable = true;
					m_StateManager.HorizontalClimbableJumpSpeed = Mathf.Sign(m_Input.X) * m_ClimbDetails.m_HorizontalJumpSpeed;
				}
			}
			else
			{
				//Set the time when to enter it again, so the player can jump off the rope 
				m_StateManager.ClimbBlockTimer = m_ClimbDetails.m_ClimbIgnoreTimeAfterJump;
				m_StateManager.JumpFromClimbable = false;
				
				if(m_Input.X != 0)
				{
					m_StateManager.HorizontalClimbableJumpSpeed = m_ClimbDetails.m_HorizontalJumpSpeed * Mathf.Sign(m_Input.X);
				}
				// The cast assumes every non-Ladder climbable here is a RopeCollider.
				RopeCollider rope = (RopeCollider)m_Climbable;
				Vector2 velocity = rope.SwingForce * rope.control.ropeVelocityFactor;
				velocity += Vector2.up * m_ClimbDetails.m_JumpVelocity;
				// The rope swing can add to the jump, but upward speed is capped at
				// m_JumpVelocity. For example, a swing of y 2 plus a jump velocity of 8 gives 10,
				// which is clamped back to 8.
				if(velocity.y > m_ClimbDetails.m_JumpVelocity) velocity.y = m_ClimbDetails.m_JumpVelocity;
				m_Controller.AddedVelocity = velocity;
			}
		}
		
		if(m_Controller.CurrentDirection == 0)
		{
			// This keeps a facing direction after climbing, where DoUpdateDirection may have set
			// it to 0.
			m_Controller.CurrentDirection = 1;
		}
		
		//Reset climb top timer
		m_ClimbTopTimer = 0;

		//Allow character rotation 
		m_Controller.AllowUpdateRotation = true;

		//Clear the climbable so the grip is recomputed on the next grab
		m_Climbable = null;
	}
	
	/// <summary>
	/// What to do when in this movement behaviors to match KGF frametime rate.
	/// </summary>
	protected override void DoUpdate()
	{
		//Check if we should start climb down the top of the ladder
		if(m_ClimbTopTimer <= 0 && m_Climbable is TopStepPlatform && m_Input.Y < 0)
		{
			//Start the climb top down behaviour
			m_StateManager.State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
			m_ClimbTopTimer = m_ClimbDetails.m_ClimbTopDownAnimationTime;

			//Set the player position back a bit so he is not stuck in the ladder
			Vector3 position = m_Transform.position;
			position -= m_Transform.rotation * m_ClimbDetails.m_ClimbOffset;
			// The move is deferred with SetPositionNextFrame, while the path below sets the
			// position at once.
			m_Controller.SetPositionNextFrame(position);
		}
		
		//Check if we should move the player down the ladder
		if(m_MovePlayerDown)
		{
			m_MovePlayerDown = false;
			
			//Set the player position back a bit so he is not stuck in the ladder
			Vector3 position = m_Transform.position;
			position -= m_Transform.rotation * m_ClimbDetails.m_ClimbOffset;
			m_Controller.SetPosition(position);
		}
		
		//Check if we are climbing the ladder top
		if(m_ClimbTopTimer > 0)
		{
			// While a top animation timer runs, normal ladder or rope handling is skipped.
			ManageClimbTopTimer();
		}
		else if(m_Climbable is Ladder)
		{	
			ManageLadder();
		}
		else if(m_Climbable is Rope)
		{
			ManageRope();
		}
		
		// This is stored last so that code in this frame still sees the previous value.
		m_PreviousInputY = m_Input.Y;
	}	
	
	/// <summary>
	/// Calculates the character direction to match KGF frametime rate.
	/// </summary>
	protected override void DoUpdateDirection()
	{
		// No input gives direction 0, which OnExitMovement later replaces with 1.
		m_Direction = m_Input.X != 0 ? (int)Mathf.Sign(m_Input.X) : 0;
	}

	/// <summary>
	/// Manages the ladder climbing.
	/// </summary>
	private void ManageLadder()
	{				
		//Control the teleporting of the player when going alongside the ladder
		ManageForbiddenDirection();

		//Check if we are moving in the ladder
		if(m_Controller.Velocity != Vector2.zero)
		{
			m_StateManager.State = CharacterState.CLIMBING;
		}
		else
		{
			// State follows the controller's actual velocity, so a blocked direction shows as
			// holding.
			m_StateManager.State = CharacterState.HOLDING;
		}
				
		//Check if we should climb the ladder top
		if(m_ClimbTopTimer <= 0 && !(m_Climbable is TopStepPlatform) && m_Input.Y > 0
		    && ((LadderCollider)m_Climbable).control.ShouldPlayLedgeClimb(this))
		{
			m_StateManager.State = CharacterState.CLIMB_TOP_OF_LADDER_UP;
			m_ClimbTopTimer = m_ClimbDetails.m_ClimbTopAnimationTime;
		}
	}
	
	/// <summary>
	/// Manages the forbidden direction (we call this forbidden direction because we don't allow the player to move forwards to avoid a direction again collision).
	/// </summary>
	private void ManageForbiddenDirection()
	{
		//Check if we are touching the ladder
		if(m_Controller.NumberOfGroundedFeet >= m_ClimbDetails.m_CollidersRequired)
		{
			//Reset forbidden direction
			m_ForbiddenDirection = 0;
		}
		//Forbid the current direction if we were touching the ladder and now we are not
		else if(m_PreviousGroundedFeet >= m_ClimbDetails.m_CollidersRequired)
		{
			// When the feet lose ladder contact, the current facing is recorded so further
			// movement that way is stopped in CalculateHorizontalVelocity.
			m_ForbiddenDirection = m_Controller.CurrentDirection;			
		}
		
		// This is updated every frame so the change is detected only on the frame contact is lost.
		m_PreviousGroundedFeet = m_Controller.NumberOfGroundedFeet;
	}
	
	/// <summary>
	/// Manages the swinging in the rope.
	/// </summary>
	private void ManageRope()
	{
		//Check if we are moving in the rope
		if(m_Input.Y != 0)
		{
			m_StateManager.State = CharacterState.ROPE_CLIMBING;
		}
		else
		{
			m_StateManager.State = CharacterState.ROPE_HANGING;
		}
		
		//Set the player to follow the rope
		m_Controller.CachedTransform.up = m_Climbable.myTransform.up;
		// The character is pinned along the rope's up axis at m_VerticalOffset, so it follows the
		// rope's swing.
		m_Controller.SetPosition(m_Climbable.myTransform.position + m_Climbable.myTransform.up * m_VerticalOffset);
	}

	/// <summary>
	/// Manages the timer when climbing the ladder top.
	/// </summary>
	private void ManageClimbTopTimer()
	{
		m_ClimbTopTimer -= m_Controller.RealFrameTime;
		
		//Check if we have to climb the ladder top
		if(m_ClimbTopTimer <= 0 &&
			m_StateManager.State == CharacterState.CLIMB_TOP_OF_LADDER_UP)
		{			
			//Set the player position up a bit to climb it
			Vector3 position = m_Transform.position;
			
			position += m_Transform.rotation * m_ClimbDetails.m_ClimbOffset;

			// The upward offset is applied only once, on the frame the up timer runs out, and IDLE
			// stops a repeat.
			m_Controller.SetPositionNextFrame(position);
			
			//Set the animatio to idle
			m_StateManager.State = CharacterState.IDLE;
		}
	}
	
	/// <summary>
	/// Set the horizontal velocity to match KGF frametime rate.
	/// </summary>
	protected override void CalculateHorizontalVelocity()
	{
		if(m_Climbable is Ladder)
		{
			//Check if we are not climbing the ladder top
			if(m_ClimbTopTimer <= 0)
			{
				//Move along the input direction
				m_Velocity = m_Input.MoveVector.normalized * m_ClimbDetails.m_Speed;
				
				//Check if we are trying to move towards a forbidden direction
				if(m_ForbiddenDirection != 0 && Mathf.Sign(m_Velocity.x) == m_ForbiddenDirection)
				{
					//Stop moving
					m_Velocity.x = 0;
				}
			}
			else
			{
				m_Velocity = Vector2.zero;
			}
		}
		else
		{		
			//Move always vertically
			m_Velocity = Vector2.zero;
			if(m_Input.Y != 0)
			{
				// Climbing up is blocked by a solid head hit, and climbing down by a solid feet
				// hit, unless pass-through is set.
				if((m_Input.Y <= 0 || !m_Controller.HasHitHead || m_Controller.PassThroughHead) &&
					(m_Input.Y >= 0 || !m_Controller.HasHitFeet || m_Controller.PassThroughFeet))
				{
					// For example, a speed of 2.5 with full up input over 0.02 s raises the offset
					// by 0.05.
					m_VerticalOffset += m_Input.Y * m_ClimbDetails.m_Speed * m_Controller.RealFrameTime;
				}
			}
		}
	}

	/// <summary>
	/// Handles feet collisions to match KGF frametime rate.
	/// </summary>
	protected override void FeetCollisionHandler()
	{
		//Update the climbable
		GetClimbable();
						
		//In any case allow the character to continue moving
		m_Controller.PassThroughFeet = true;
	}

	/// <summary>
	/// Gets the climbable (ladder or rope).
	/// </summary>
	private void GetClimbable()
	{
		Platform previous = m_Climbable;
		
		//Set the climbing reference
		m_Climbable = m_CollisionManager.Rope;
		
		//Get the initial position
		if(m_Climbable != null && m_Climbable != previous)
		{
			// The offset is recomputed only when a new rope is grabbed, as the distance along the
			// rope's up axis from its origin.
			m_VerticalOffset = Vector3.Dot(m_Transform.position - m_Climbable.myTransform.position, m_Climbable.myTransform.up);
		}
		
		if(m_Climbable == null)
		{				
			// The ladder is used only when no rope is present.
			m_Climbable = m_CollisionManager.Ladder;
		}
	}
	#region KGF_DLL_MODIF
}
#endregion KGF_DLL_MODIF
