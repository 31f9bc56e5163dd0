/*
 * In LateUpdate, while the character is in a listed movement or climbing state, restores this
 * object's local Y rotation to its Start value, keeping X and Z as they are. Other states keep
 * whatever rotation was applied.
 */
using UnityEngine;

public class ResetTransform : MonoBehaviour
{
	public RaycastCharacterController hero;
	public ControllerStateManager m_StateManager;
	
	Vector3 m_LocalScale;
	Vector3 m_LocalEulerAngles;
	Vector3 m_LocalPosition;
	
	void Start()
	{
		m_LocalScale = transform.localScale;
		m_LocalEulerAngles = transform.localEulerAngles;
		m_LocalPosition = transform.localPosition;
	}
	
	void LateUpdate()
	{
		CharacterState heroState;
		// The hero reference takes priority; without it, the state manager must be assigned.
		if(hero != null)
			heroState = hero.State;
		else
			heroState = m_StateManager.State;
		
		switch(heroState)
		{
		case CharacterState.IDLE:
		case CharacterState.WALKING:
		case CharacterState.RUNNING:
		case CharacterState.AIRBORNE:
		case CharacterState.FALLING:
		case CharacterState.CROUCHING:
		case CharacterState.HOLDING:
		case CharacterState.CLIMBING:
		case CharacterState.CLIMB_TOP_OF_LADDER_UP:
		case CharacterState.ROPE_CLIMBING:
		case CharacterState.ROPE_HANGING:
		case CharacterState.ROPE_SWING:
			Vector3 eulerAngles = transform.localEulerAngles;
			eulerAngles.y = m_LocalEulerAngles.y;
			transform.localEulerAngles = eulerAngles;
			break;
		default:
			break;
		}
	}
}
