/*
 * A platform that sinks along one axis while a non-enemy character is on it, and drives the
 * sibling Switch from how far it has moved. Each update it eases toward the pressed or the rest
 * position. The switch turns on when the distance from the start first rises past
 * m_DisplacementPercentageToTriggerPlatforms of m_LocalDisplacement and turns off when it falls
 * back. DoAction tests the contact direction to choose the flag passed to AddCharacter, and the
 * add and remove hooks set the mounted flag that the next update turns into the pressed target.
 */
using UnityEngine;

public class SwitchPlatform : Platform 
{
	public RC_Direction m_CollisionDirection;
	
	public float m_RaycastOffset;
	
	public float m_Speed = 1.0f;
	
	public float m_LocalDisplacement = 0.5f;
	
	public float m_SkinSize = 0.1f;
	
	public float m_DisplacementPercentageToTriggerPlatforms = 0.5f;
	
	public bool m_ResetPlatform = true;
	
	private Vector3 m_InitialPosition;
	private bool m_IsMounted;
	private bool m_IsTriggered;
	
	private Vector3 m_AxisVector;
	private float m_ColliderSize;
	
	private Switch m_Switch;
	
	private bool m_ArePlatformsActive = true;
	
	protected override void DoStart () 
	{
		// Forced active so the platform base runs its update and contact hooks.
		IsActive = true;
		
		m_InitialPosition = transform.position;
		
		m_Switch = GetComponent<Switch>();
		
		m_AxisVector = GetVectorForDirection();

		m_ColliderSize = GetColliderSizeForDirection();
	}
	
	protected override void DoUpdate (float deltaTime) 
	{
		float oldDistanceFromInitialPosition = Vector3.Distance(transform.position, m_InitialPosition);

		if (m_IsTriggered)
		{
			// Lerp with t = m_Speed * deltaTime closes a fixed share of the remaining gap each
			// frame; at speed 1 and 0.02 s, that is 2%. The pressed target lies
			// m_LocalDisplacement units against m_AxisVector.
			transform.position = Vector3.Lerp(transform.position, m_InitialPosition - m_LocalDisplacement * m_AxisVector, m_Speed  * deltaTime);
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, m_InitialPosition, m_Speed  * deltaTime);
		}

		float distanceFromInitialPosition = Vector3.Distance(transform.position, m_InitialPosition);
        // With the defaults, 0.5 * 0.5 = 0.25, so the switch turns on once the platform is more
        // than 0.25 units from its start.
        float currentDisplacementToSwitch = m_DisplacementPercentageToTriggerPlatforms * m_LocalDisplacement;

		// Comparing the old and new distance fires only on a crossing, not on every frame past the
		// threshold.
		if (distanceFromInitialPosition > currentDisplacementToSwitch && oldDistanceFromInitialPosition <= currentDisplacementToSwitch)
		{
			m_Switch.SwitchOn();
		}
		else if (distanceFromInitialPosition <= currentDisplacementToSwitch && oldDistanceFromInitialPosition > currentDisplacementToSwitch)
		{
			m_Switch.SwitchOff();
		}

		// The mounted flag set here takes effect on the next frame. With m_ResetPlatform false the
		// trigger is never cleared, so the platform stays pressed once stepped on.
		if (m_IsMounted)
		{
			m_IsTriggered = true;
		}
		else if (m_ResetPlatform) 
		{
			m_IsTriggered = false;
		}
	}

	protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
	{
        // Since && binds tighter than ||, there are two cases. A normal collider counts when its
        // world ray points against the axis; for example, a downward ray onto a DOWN platform has
        // axis up and gives a negative dot. A balloon counts when its offset along the axis is
        // greater than half the collider size, that is, beyond the contact face.
        if (collider.direction != RC_Direction.BALLOON && Vector3.Dot(collider.transform.rotation * collider.GetVectorForDirection(), m_AxisVector) < 0 ||
		    collider.direction == RC_Direction.BALLOON && Vector3.Dot(m_AxisVector, character.balloon.transform.position - transform.position) > m_ColliderSize)
		{
			AddCharacter(character, true);
		}
		else 
		{
			AddCharacter(character, false);
		} 
	}
	
	protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
	{
        if (collider.direction != RC_Direction.BALLOON && Vector3.Dot(collider.transform.rotation * collider.GetVectorForDirection(), m_AxisVector) < 0 ||
		    collider.direction == RC_Direction.BALLOON && Vector3.Dot(m_AxisVector, character.ComponentCache.RetrieveComponent<FlyingMovement>().balloon.transform.position - transform.position) > m_ColliderSize)
		{
			AddCharacter(character, true);
		}
		else 
		{
			AddCharacter(character, false);
		} 
	}
	
	protected override void DoAddCharacter(RaycastCharacterController character)
	{
		// Enemies touching the platform do not press it.
		if (!character.CompareTag("Enemy"))
		{
			m_IsMounted = true;
		}
	}
	
	protected override void DoAddCharacter(NewRaycastCharacterController character)
	{
		if (!character.CompareTag("Enemy"))
		{
			m_IsMounted = true;
		}
	}
	
	protected override void DoRemoveCharacter(RaycastCharacterController character)
	{
		if (NumberOfUpdatedCharacters() == 1)
		{
			m_IsMounted = false;
		}
	}
	
	protected override void DoRemoveCharacter(NewRaycastCharacterController character)
	{
		if (NumberOfUpdatedCharacters() == 1)
		{
			m_IsMounted = false;
		}
	}
	
	/// <summary>
	/// Draws the raycast offset and skin as a line along transform.up in the editor.
	/// </summary>
	private void OnDrawGizmos()
	{
		Vector3 start = transform.position + transform.up * m_RaycastOffset;
		Vector3 finish = start + transform.up * m_SkinSize;
		Gizmos.DrawLine( start, finish);
	}
	
	/// <summary>
	/// The axis points away from the face characters touch; DOWN uses transform.up, so the pressed
	/// target lies below the start. Other directions give a zero axis, so the platform never leaves
	/// its start and the dot tests give 0.
	/// </summary>
	private Vector3 GetVectorForDirection()
	{
		Vector3 axis = Vector3.zero;
		
		switch(m_CollisionDirection)
		{
		case RC_Direction.DOWN:
			axis = transform.up;
			break;
		case RC_Direction.UP:
			axis = -transform.up;
			break;
		case RC_Direction.LEFT:
			axis = transform.right;
			break;
		case RC_Direction.RIGHT:
			axis = -transform.right;
			break;
		}	
		
		return axis;
	}

	/// <summary>
	/// Half the collider's world-bounds size along the axis, used in the balloon test as the
	/// distance from the centre to the face; other directions give 0.
	/// </summary>
	private float GetColliderSizeForDirection()
	{
		float colliderSize = 0.0f;

		switch(m_CollisionDirection)
		{
		case RC_Direction.UP:
		case RC_Direction.DOWN:
			colliderSize = collider.bounds.size.y / 2.0f;
			break;
		case RC_Direction.LEFT:
		case RC_Direction.RIGHT:
			colliderSize = collider.bounds.size.x / 2.0f;
			break;
		}
		
		return colliderSize;
	}
}
