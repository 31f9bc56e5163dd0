/*
 * Makes a platform slippery by swapping in its own acceleration, drag and idle-speed settings for
 * characters standing on it. On entry each character's current values are appended to seven
 * parallel lists and then replaced. Each late update rewrites the jump or air drag as drag plus a
 * term that shrinks as horizontal speed approaches the walk or run speed. On exit the stored
 * values are written back and their list entries removed. RaycastCharacterController and
 * NewRaycastCharacterController each have their own version of every hook; the second writes
 * straight into the GroundMovement and AirMovement settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlipperyPlatform2 : Platform
{
	/// <summary>
	/// Ground acceleration applied on entry to both the normal and the invincible settings.
	/// </summary>
	public float	acceleration = 50;

	/// <summary>
	/// drag is applied on entry and used as the base of the per-frame jump drag; m_InvincibleDrag
	/// is the base for the invincible jump drag and is also used by DoAction.
	/// </summary>
	public float	drag;
	public float	m_InvincibleDrag;

	/// <summary>
	/// Scales the speed term added to the jump drag in DoLateUpdateCharacter.
	/// </summary>
	public float	m_SpeedJumpDragRatio = 5.0f;
	public float	m_InvincibleSpeedJumpDragRatio = 5.0f;

	/// <summary>
	/// Original per-character values, appended in DoAddCharacter and read and removed in
	/// DoRemoveCharacter at the character's index in m_CharactersInteracting. The seven lists
	/// therefore stay aligned only while that list keeps the same order.
	/// </summary>
	private List<float>	m_PlayerAccelerationBuffers;
	private List<float>	m_PlayerInvincibleAccelerationBuffers;
	private List<float>	m_PlayerDragBuffers;
	private List<float>	m_PlayerInvincibleDragBuffers;
	private List<float>	m_PlayerJumpDragBuffers;
	private List<float>	m_PlayerInvincibleJumpDragBuffers;
	private List<float>	m_PlayerAnimateSpeedBuffers;

	/// <summary>
	/// Jump height given to a RaycastCharacterController that enters while not jumping out of a
	/// slippery platform.
	/// </summary>
	public float m_PlayerJumpHeight;


	protected override void DoStart()
	{
		m_PlayerAccelerationBuffers = new List<float>(4);
		m_PlayerInvincibleAccelerationBuffers = new List<float>(4);
		m_PlayerDragBuffers = new List<float>(4);
		m_PlayerInvincibleDragBuffers = new List<float>(4);
		m_PlayerJumpDragBuffers = new List<float>(4);
		m_PlayerInvincibleJumpDragBuffers = new List<float>(4);
		m_PlayerAnimateSpeedBuffers = new List<float>(4);
	}

	protected override void DoLateUpdateCharacter(RaycastCharacterController character)
	{
		float speedJumpDragRatio = 0.0f;
		
		// Example: walkSpeed 6, ratio 5 and drag 1 give 1 + 5 = 6 when standing still and 1 + 2.5
		// = 3.5 at a speed of 3, so faster movement means less added drag.
		if(Mathf.Abs(character.characterInput.X) <= 0.5f)
		{
			speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x)/character.movement.walkSpeed)*m_SpeedJumpDragRatio;
		}
		else
		{
			speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x)/character.movement.runSpeed)*m_SpeedJumpDragRatio;
		}

		character.m_Jump.drag = (drag + speedJumpDragRatio);
		character.m_InvincibleJump.drag = (m_InvincibleDrag + speedJumpDragRatio);
	}

	protected override void DoLateUpdateCharacter(NewRaycastCharacterController character)
	{
		float speedJumpDragRatio = 0.0f;
		
		// All three components are used without null checks, so this path needs each of them on
		// the character.
		RaycastCharacterInput input = character.ComponentCache.RetrieveComponent<RaycastCharacterInput>();
		GroundMovement movement = character.ComponentCache.RetrieveComponent<GroundMovement>();
		AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();
		
		if(Mathf.Abs(input.X) <= 0.5f)
		{
			speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x)/movement.Movement.m_WalkSpeed)*m_SpeedJumpDragRatio;
		}
		else
		{
			speedJumpDragRatio = (1.0f-Mathf.Abs(character.Velocity.x)/movement.Movement.m_RunSpeed)*m_SpeedJumpDragRatio;
		}
		
		// Writes straight into the AirMovement settings every frame; DoRemoveCharacter puts back
		// the values stored on entry.
		airMovement.m_Movement.m_Drag = (drag + speedJumpDragRatio);
		airMovement.m_InvincibleMovement.m_Drag = (m_InvincibleDrag + speedJumpDragRatio);
	}

	protected override void DoAddCharacter(RaycastCharacterController character)
	{
		character.onSlipperyPlatform = true;

		// The current values are always buffered. While jumpingOutOfSlipperyPlatform is set, the
		// character is only flagged; nothing is overridden.
		m_PlayerJumpDragBuffers.Add(character.m_Jump.drag);
		m_PlayerInvincibleJumpDragBuffers.Add(character.m_InvincibleJump.drag);
		m_PlayerDragBuffers.Add(character.m_Movement.drag);
		m_PlayerInvincibleDragBuffers.Add(character.m_InvincibleMovement.drag);
		m_PlayerAccelerationBuffers.Add(character.m_Movement.acceleration);
		m_PlayerInvincibleAccelerationBuffers.Add(character.m_InvincibleMovement.acceleration);
		m_PlayerAnimateSpeedBuffers.Add(character.maxSpeedForIdle);

		if(!character.jumpingOutOfSlipperyPlatform)
		{
			character.jumpHeight = m_PlayerJumpHeight;

			character.m_Jump.drag = drag;
			character.m_InvincibleJump.drag = drag;
						
			character.jumpingOutOfSlipperyPlatform = false;
			
			character.m_Movement.acceleration = acceleration;
			character.m_InvincibleMovement.acceleration = acceleration;

			//Change the speed for idle so that it always transitions to the walking state
			character.maxSpeedForIdle = 0.1f;
		}
	}

	protected override void DoAddCharacter(NewRaycastCharacterController character)
	{
		// Each value is stored before it is overwritten, and all seven lists gain one entry, as in
		// the RaycastCharacterController path; JumpingFromSlipperyPlatform is also reset on entry.
		ControllerStateManager state = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
		state.OnSlipperyPlatform = true;

		GroundMovement movement = character.ComponentCache.RetrieveComponent<GroundMovement>();
		AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

		m_PlayerJumpDragBuffers.Add(airMovement.m_Movement.m_Drag);
		m_PlayerInvincibleJumpDragBuffers.Add(airMovement.m_InvincibleMovement.m_Drag);
		m_PlayerDragBuffers.Add(movement.m_Movement.m_Drag);
		m_PlayerInvincibleDragBuffers.Add(movement.m_InvincibleMovement.m_Drag);
		
		airMovement.m_Movement.m_Drag = drag;
		airMovement.m_InvincibleMovement.m_Drag = drag;
		movement.m_Movement.m_Drag = drag;
		movement.m_InvincibleMovement.m_Drag = drag;
		
		state.JumpingFromSlipperyPlatform = false;
		
		m_PlayerAccelerationBuffers.Add(movement.m_Movement.m_Acceleration);
		m_PlayerInvincibleAccelerationBuffers.Add(movement.m_InvincibleMovement.m_Acceleration);
		
		movement.m_Movement.m_Acceleration = acceleration;
		movement.m_InvincibleMovement.m_Acceleration = acceleration;

		m_PlayerAnimateSpeedBuffers.Add(movement.Movement.m_MaxSpeedForIdle);
		movement.Movement.m_MaxSpeedForIdle = 0.1f;
	}

	protected override void DoRemoveCharacter(RaycastCharacterController character)
	{
		character.onSlipperyPlatform = false;
		// Values are read before RemoveAt shifts the later entries. Restoring the jump drag also
		// undoes the per-frame writes from DoLateUpdateCharacter.
		int index = m_CharactersInteracting.IndexOf(character);
		character.m_Movement.acceleration = m_PlayerAccelerationBuffers[index];
		character.m_InvincibleMovement.acceleration = m_PlayerInvincibleAccelerationBuffers[index];
		character.m_Jump.drag = m_PlayerJumpDragBuffers[index];
		character.m_InvincibleJump.drag = m_PlayerInvincibleJumpDragBuffers[index];
		character.m_Movement.drag = m_PlayerDragBuffers[index];
		character.m_InvincibleMovement.drag = m_PlayerInvincibleDragBuffers[index];
		character.maxSpeedForIdle = m_PlayerAnimateSpeedBuffers[index];
		m_PlayerAccelerationBuffers.RemoveAt(index);
		m_PlayerInvincibleAccelerationBuffers.RemoveAt(index);
		m_PlayerJumpDragBuffers.RemoveAt(index);
		m_PlayerInvincibleJumpDragBuffers.RemoveAt(index);
		m_PlayerDragBuffers.RemoveAt(index);
		m_PlayerInvincibleDragBuffers.RemoveAt(index);
		m_PlayerAnimateSpeedBuffers.RemoveAt(index);
	}

	protected override void DoRemoveCharacter(NewRaycastCharacterController character)
	{
		ControllerStateManager state = character.ComponentCache.RetrieveComponent<ControllerStateManager>();
		GroundMovement movement = character.ComponentCache.RetrieveComponent<GroundMovement>();
		AirMovement airMovement = character.ComponentCache.RetrieveComponent<AirMovement>();

		state.OnSlipperyPlatform = false;

		int index = m_CharactersInteracting.IndexOf(character);
		// Restores the GroundMovement and AirMovement values stored on entry, including the air
		// drag that DoLateUpdateCharacter overwrote each frame.
		movement.m_Movement.m_Acceleration = m_PlayerAccelerationBuffers[index];
		movement.m_InvincibleMovement.m_Acceleration = m_PlayerInvincibleAccelerationBuffers[index];
		movement.m_Movement.m_Drag = m_PlayerDragBuffers[index];
		movement.m_InvincibleMovement.m_Drag = m_PlayerInvincibleDragBuffers[index];
		airMovement.m_Movement.m_Drag = m_PlayerJumpDragBuffers[index];
		airMovement.m_InvincibleMovement.m_Drag = m_PlayerInvincibleJumpDragBuffers[index];
		movement.Movement.m_MaxSpeedForIdle = m_PlayerAnimateSpeedBuffers[index];
		
		m_PlayerAccelerationBuffers.RemoveAt(index);
		m_PlayerInvincibleAccelerationBuffers.RemoveAt(index);
		m_PlayerJumpDragBuffers.RemoveAt(index);
		m_PlayerInvincibleJumpDragBuffers.RemoveAt(index);
		m_PlayerDragBuffers.RemoveAt(index);
		m_PlayerInvincibleDragBuffers.RemoveAt(index);
		m_PlayerAnimateSpeedBuffers.RemoveAt(index);
	}

	protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
	{
		// After the base handling, the character's drag is set to m_InvincibleDrag while
		// m_Invincible is set, and to drag otherwise.
		base.DoAction(collider, character);
		
		if(!character.m_Invincible)
		{
			character.SetDrag(drag);
		}
		else
		{
			character.SetDrag(m_InvincibleDrag);
		}
	}

	protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
		// Nothing is added beyond the base handling for this controller type.
		base.DoAction(collider,character);
	}
}
