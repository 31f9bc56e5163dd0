/*
 * Carries characters and other transforms along a fixed axis, like a conveyor belt. Each frame
 * DoUpdate turns the local movement axis into a world-space velocity, m_Speed. That speed comes
 * from an attached ConveyorBeltTexture's belt speed when one exists, or from a fixed speed
 * otherwise. The late-update hooks then apply m_Speed to whatever stands on the platform. For
 * RaycastCharacterController, entering stores the character's acceleration, jump drag and
 * idle-speed values in parallel lists; each late update rewrites them from those stored values
 * plus a speed-dependent term, and leaving writes the stored values back. For
 * NewRaycastCharacterController the same adjustment goes through the movement components'
 * forced-value flags, which leaving switches off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidingPlatform2 : Platform
{
	/// <summary>
	/// Speed along m_MovementAxis, used only when no ConveyorBeltTexture was found on this object.
	/// </summary>
	public float	m_SpeedWithNoConveyorBelt;
	public Vector2	m_MovementAxis;

	/// <summary>
	/// Multiplies the belt's BeltSpeed to give the platform speed when a ConveyorBeltTexture is
	/// present.
	/// </summary>
	public float	m_ConveyorBeltSpeedRatio = 1.0f;

	/// <summary>
	/// For each unit of horizontal platform speed, this much acceleration is added when the
	/// character faces along the belt and taken away when it faces against it.
	/// </summary>
	public float	speedAccelerationRatio = 10;
	/// <summary>
	/// Scales the jump-drag term; the invincible ratio below is read only by the
	/// RaycastCharacterController path.
	/// </summary>
	public float	m_SpeedJumpDragRatio = 5.0f;
	public float	m_InvincibleSpeedJumpDragRatio = 5.0f;

	/// <summary>
	/// World-space platform velocity, rewritten in every DoUpdate; all late-update hooks read the
	/// value from the latest update.
	/// </summary>
	private Vector2	m_Speed;

	/// <summary>
	/// Original values of each RaycastCharacterController on the platform, one entry per character
	/// at the index that character has in m_CharactersInteracting. Only that controller path fills
	/// and reads these lists.
	/// </summary>
	private List<float>	m_PlayerJumpDragBuffers;
	private List<float>	m_PlayerInvincibleJumpDragBuffers;
	private List<float>	m_PlayerAccelerationBuffers;
	private List<float>	m_PlayerInvincibleAccelerationBuffers;
	private List<float>	m_PlayerAnimateSpeedBuffers;

	private ConveyorBeltTexture	m_ConveyorBelt;

	protected override void DoStart()
	{
		m_PlayerJumpDragBuffers = new List<float>(4);
		m_PlayerInvincibleJumpDragBuffers = new List<float>(4);
		m_PlayerAccelerationBuffers = new List<float>(4);
		m_PlayerInvincibleAccelerationBuffers = new List<float>(4);
		m_PlayerAnimateSpeedBuffers = new List<float>(4);

		// Looked up once; if it is absent, DoUpdate falls back to m_SpeedWithNoConveyorBelt.
		m_ConveyorBelt = GetComponent<ConveyorBeltTexture>();
	}

	protected override void DoUpdate(float deltaTime)
	{
		if(m_ConveyorBelt!=null)
		{
			// The axis is normalized so its length has no effect, then rotated by this transform
			// so the belt direction follows the platform's rotation. Example: axis (2,0), ratio 1,
			// belt speed 3 and no rotation give (3,0).
			m_Speed = transform.TransformDirection(m_MovementAxis.normalized)*m_ConveyorBeltSpeedRatio*m_ConveyorBelt.BeltSpeed;
		}
		else
		{
			m_Speed = transform.TransformDirection(m_MovementAxis.normalized)*m_SpeedWithNoConveyorBelt;
		}
	}

	protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
	{
		// A hit from a downward ray passes true to AddCharacter; any other direction passes false.
		if(collider.direction == RC_Direction.DOWN)
		{
			AddCharacter(character,true);
		}
		else
		{
			AddCharacter(character,false);
		}
	}

	protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
		if(collider.direction == RC_Direction.DOWN)
		{
			AddCharacter(character,true);
		}
		else
		{
			AddCharacter(character,false);
		}
	}

	protected override void DoAddCharacter(RaycastCharacterController character)
	{
		character.m_OnSlidingPlatform = true;
		// Each of the five lists gets exactly one entry per call, so their indices stay aligned.
		m_PlayerAccelerationBuffers.Add(character.m_Movement.acceleration);
		m_PlayerInvincibleAccelerationBuffers.Add(character.m_InvincibleMovement.acceleration);
		m_PlayerAnimateSpeedBuffers.Add(character.maxSpeedForIdle);
		// Replaced by -1 while on the platform; the stored value comes back in DoRemoveCharacter.
		character.maxSpeedForIdle = -1.0f;
		m_PlayerJumpDragBuffers.Add(character.m_Jump.drag);
		m_PlayerInvincibleJumpDragBuffers.Add(character.m_InvincibleJump.drag);

	}

	protected override void DoAddCharacter(NewRaycastCharacterController character)
	{
		// Only flags are set here; the forced acceleration and drag values are filled in by
		// DoLateUpdateCharacter each frame.
		ControllerStateManager state = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
		if(state!=null)
		{
			state.OnSlidingPlatform = true;
		}

		GroundMovement movement = character.ComponentCache.RetrieveComponent<GroundMovement>();
		if(movement != null)
		{
			//Change the speed for idle so that it always transitions to the walking state
			movement.ForcedMaxSpeedForIdleValue = 1.0f;
			movement.MaxSpeedForIdleForced = true;
		}
	}

	protected override void DoRemoveCharacter(RaycastCharacterController character)
	{
		// The stored values are read before any RemoveAt, because removing an entry first would
		// shift the later ones. The character must still be in m_CharactersInteracting here, since
		// an index of -1 would throw on the list access.
		int index = m_CharactersInteracting.IndexOf(character);
		character.m_Movement.acceleration = m_PlayerAccelerationBuffers[index];
		character.m_InvincibleMovement.acceleration = m_PlayerInvincibleAccelerationBuffers[index];
		character.maxSpeedForIdle = m_PlayerAnimateSpeedBuffers[index];
		character.m_Jump.drag = m_PlayerJumpDragBuffers[index];
		character.m_InvincibleJump.drag = m_PlayerInvincibleJumpDragBuffers[index];
		character.m_OnSlidingPlatform = false;
		m_PlayerJumpDragBuffers.RemoveAt(index);
		m_PlayerInvincibleJumpDragBuffers.RemoveAt(index);
		m_PlayerAccelerationBuffers.RemoveAt(index);
		m_PlayerInvincibleAccelerationBuffers.RemoveAt(index);
		m_PlayerAnimateSpeedBuffers.RemoveAt(index);
	}

	protected override void DoRemoveCharacter(NewRaycastCharacterController character)
	{
		int index = m_CharactersInteracting.IndexOf(character);

		// Clearing the forced flags switches off the values DoLateUpdateCharacter wrote, so
		// nothing is restored from buffers on this path.
		if(character != null)
		{
			ControllerStateManager state = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
			if(state!=null)
			{
				state.OnSlidingPlatform = false;
			}
			
			GroundMovement groundMovement = character.ComponentCache.RetrieveComponent<GroundMovement>();
			AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

			if(groundMovement!=null)
			{
				groundMovement.MaxSpeedForIdleForced = false;
				groundMovement.AccelerationForced = false;
				groundMovement.DragForced = false;
			}

			if(airMovement!=null)
			{
				airMovement.AccelerationForced = false;
				airMovement.DragForced = false;
			}
		}
	}

	protected override void DoLateUpdateCharacter(RaycastCharacterController character)
	{
		// Moves the character directly by the platform velocity times
		// RaycastCharacterController.FrameTime.
		character.transform.Translate(m_Speed*RaycastCharacterController.FrameTime);
		int index = m_CharactersInteracting.IndexOf(character);
		// Mathf.Sign returns 1 for zero, so with m_Speed.x at 0 a character facing 1 takes this
		// branch and gains nothing. Example: stored acceleration 30, m_Speed.x 2 and ratio 10 give
		// 50 facing with the belt and 10 facing against it. A direction matching neither sign
		// keeps the previous frame's values.
		if(character.directionChecker.CurrentDirection==Mathf.Sign(m_Speed.x))
		{
			character.m_Movement.acceleration = m_PlayerAccelerationBuffers[index]+Mathf.Abs(m_Speed.x)*speedAccelerationRatio;
			character.m_InvincibleMovement.acceleration = m_PlayerInvincibleAccelerationBuffers[index]+Mathf.Abs(m_Speed.x)*speedAccelerationRatio;
		}
		else if(character.directionChecker.CurrentDirection==-Mathf.Sign(m_Speed.x))
		{
			character.m_Movement.acceleration = m_PlayerAccelerationBuffers[index]-Mathf.Abs(m_Speed.x)*speedAccelerationRatio;
			character.m_InvincibleMovement.acceleration = m_PlayerInvincibleAccelerationBuffers[index]-Mathf.Abs(m_Speed.x)*speedAccelerationRatio;
		}
		
		// Input of at most 0.5 in magnitude is measured against walkSpeed, stronger input against
		// runSpeed. Example: Velocity.x 1, m_Speed.x 2, walkSpeed 6 and ratio 5 add (1 - 3/6) * 5
		// = 2.5 to the stored drag. Once the combined speed exceeds the reference speed, the added
		// term turns negative.
		if(Mathf.Abs(character.characterInput.X) <= 0.5f)
		{
			character.m_Jump.drag = m_PlayerJumpDragBuffers[index]+(1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/character.movement.walkSpeed)*m_SpeedJumpDragRatio;
			character.m_InvincibleJump.drag = m_PlayerInvincibleJumpDragBuffers[index]+(1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/character.movement.walkSpeed)*m_InvincibleSpeedJumpDragRatio;
		}
		else
		{
			character.m_Jump.drag = m_PlayerJumpDragBuffers[index]+(1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/character.movement.runSpeed)*m_SpeedJumpDragRatio;
			character.m_InvincibleJump.drag = m_PlayerInvincibleJumpDragBuffers[index]+(1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/character.movement.runSpeed)*m_InvincibleSpeedJumpDragRatio;
		}
		
		// These checks read character.movement and character.jump; a negative value zeroes both
		// the normal and the invincible field.
		if(character.movement.acceleration<0.0f)
		{
			character.m_Movement.acceleration = 0.0f; 
			character.m_InvincibleMovement.acceleration = 0.0f;
		}
		
		if(character.jump.drag<0.0f)
		{
			character.m_Jump.drag = 0.0f;
			character.m_InvincibleJump.drag = 0.0f;
		}
	}

	protected override void DoLateUpdateCharacter(NewRaycastCharacterController character)
	{
		// The platform velocity is added to ImpulseAddedVelocity on every late update instead of
		// translating the transform.
		character.ImpulseAddedVelocity += m_Speed;

		//Add acceleration to the movements of the character
		GroundMovement movement = character.ComponentCache.RetrieveComponent<GroundMovement>();
		AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();
		RaycastCharacterInput input = character.ComponentCache.RetrieveComponent<RaycastCharacterInput>();

		if(movement!=null)
		{
			// Same rule as the RaycastCharacterController path, but based on the component's own
			// m_Acceleration values, so nothing has to be stored on entry.
			float accelerationToAdd = Mathf.Abs(m_Speed.x)*speedAccelerationRatio;

			if(character.CurrentDirection == Mathf.Sign(m_Speed.x))
			{
				movement.ForcedAccelerationValue = movement.m_Movement.m_Acceleration + accelerationToAdd;
				movement.ForcedInvincibleAccelerationValue = movement.m_InvincibleMovement.m_Acceleration + accelerationToAdd;
			}
			else if(character.CurrentDirection == -Mathf.Sign(m_Speed.x))
			{
				movement.ForcedAccelerationValue = movement.m_Movement.m_Acceleration - accelerationToAdd;
				movement.ForcedInvincibleAccelerationValue = movement.m_InvincibleMovement.m_Acceleration - accelerationToAdd;
			}

			if(movement.ForcedAccelerationValue < 0)
			{
				movement.ForcedAccelerationValue = 0.0f;
			}
			if(movement.ForcedInvincibleAccelerationValue < 0)
			{
				movement.ForcedInvincibleAccelerationValue = 0.0f;
			}

			// The forced values stay in effect until DoRemoveCharacter clears AccelerationForced
			// and DragForced.
			movement.AccelerationForced = true;

			float speedJumpDragRatio = 0.0f;
			
			// input is read without a null check, so this path needs a RaycastCharacterInput
			// component whenever GroundMovement is present.
			if(Mathf.Abs(input.X) <= 0.5f)
			{
				speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/movement.Movement.m_WalkSpeed)*m_SpeedJumpDragRatio;
			}
			else
			{
				speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x+m_Speed.x)/movement.Movement.m_RunSpeed)*m_SpeedJumpDragRatio;
			}

			// Air handling runs only when GroundMovement was found. It uses m_SpeedJumpDragRatio
			// for both the normal and the invincible drag, and the same accelerationToAdd as the
			// ground.
			if(airMovement)
			{
				//Add drag forced to the air movement
				airMovement.ForcedDragValue = airMovement.m_Movement.m_Drag + speedJumpDragRatio;
				airMovement.ForcedInvincibleDragValue = airMovement.m_InvincibleMovement.m_Drag + speedJumpDragRatio;

				if(airMovement.ForcedDragValue<0)
				{
					airMovement.ForcedDragValue = 0.0f;
				}
				
				if(airMovement.ForcedInvincibleDragValue<0)
				{
					airMovement.ForcedInvincibleDragValue = 0.0f;
				}

				//Add acceleration forced
				if(character.CurrentDirection == Mathf.Sign(m_Speed.x))
				{
					airMovement.ForcedAccelerationValue = airMovement.m_Movement.m_Acceleration + accelerationToAdd;
					airMovement.ForcedInvincibleAccelerationValue = airMovement.m_InvincibleMovement.m_Acceleration + accelerationToAdd;
				}
				else if(character.CurrentDirection == -Mathf.Sign(m_Speed.x))
				{
					airMovement.ForcedAccelerationValue = airMovement.m_Movement.m_Acceleration - accelerationToAdd;
					airMovement.ForcedInvincibleAccelerationValue = airMovement.m_InvincibleMovement.m_Acceleration - accelerationToAdd;
				}


				if(airMovement.ForcedAccelerationValue < 0)
				{
					airMovement.ForcedAccelerationValue = 0.0f;
				}
				if(airMovement.ForcedInvincibleAccelerationValue < 0)
				{
					airMovement.ForcedInvincibleAccelerationValue = 0.0f;
				}

				airMovement.DragForced = true;
				airMovement.AccelerationForced = true;
			}
		}
	}

	protected override void DoLateUpdateTransform(Transform interactingTransform)
	{
		// Other transforms are moved by the platform velocity times FrameTimeManager.FrameTime.
		interactingTransform.Translate(m_Speed*FrameTimeManager.FrameTime);
	}
}
