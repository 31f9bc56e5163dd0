using UnityEngine;

/// <summary>
/// A climbable section of a rope, on the climbable layer, turning with its RopeControl. The rope
/// takes over a RaycastCharacterController hanging from it: it holds the character on its line,
/// moves it up and down with the input and turns it with the swing. The newer controller keeps
/// itself on the rope (ClimbMovement). Both push the swing with their sideways input.
/// </summary>
public class Rope : Platform
{
	// The rope this section belongs to. Found among the parents when left empty.
	public RopeControl control;
	
	public override bool overrideX { get { return true; } }
	public override bool overrideY { get { return true; } }
	public override bool overrideAnimation { get { return true; } }
	
	protected override void DoStart()
	{
		if(control == null)
		{
			control = GetComponentInParent<RopeControl>();
		}
	}
	
	// The section moves by turning with its control. Its velocity only reports how fast it swings,
	// so it is never applied.
	protected override void Move(){}
	protected override void MoveBack(){}
	
	protected override void DoUpdate(float deltaTime)
	{
		velocity = control.GetSwingVelocity(myTransform.position);
	}
	
	protected override void DoLateUpdateCharacter(RaycastCharacterController character)
	{
		// Only the section the character hangs from moves it, so touching two sections does not
		// climb twice.
		if(character.MyParent != this)
		{
			return;
		}
		
		RaycastCharacterInput input = character.characterInput;
		Transform characterTransform = character.transform;
		
		// The character is kept on the rope's line, at its distance down from the top; up input
		// climbs towards the top at the character's climbing speed.
		Vector3 top = control.transform.position;
		Vector3 down = -myTransform.up;
		float distanceDown = Vector3.Dot(characterTransform.position - top, down);
		distanceDown -= input.Y * character.climbing.speed * FrameTimeManager.FrameTime;
		distanceDown = Mathf.Clamp(distanceDown, 0, control.Length);
		
		Vector3 position = top + down * distanceDown;
		position.z = characterTransform.position.z;
		characterTransform.position = position;
		characterTransform.rotation = myTransform.rotation;
		
		control.AddSwingInput(input.X);
	}
	
	protected override void DoLateUpdateCharacter(NewRaycastCharacterController character)
	{
		control.AddSwingInput(character.ComponentCache.RetrieveComponent<RaycastCharacterInput>().X);
	}
	
	public override CharacterState GetAnimationState(RaycastCharacterController character)
	{
		RaycastCharacterInput input = character.characterInput;
		if(input.Y != 0)
		{
			return CharacterState.ROPE_CLIMBING;
		}
		if(input.X != 0)
		{
			return CharacterState.ROPE_SWING;
		}
		return CharacterState.ROPE_HANGING;
	}
}
