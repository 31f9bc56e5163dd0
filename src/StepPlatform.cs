using UnityEngine;

/// <summary>
/// A platform that stands on one of a row of evenly spaced positions and glides to another when a
/// StepPlatformSwitch changes its step. Step 0 is where it starts; each step adds m_StepOffset.
/// </summary>
public class StepPlatform : Platform
{
	// World offset from one step to the next. A negative step goes the other way.
	public Vector3 m_StepOffset = Vector3.up;
	
	// Units per second travelled towards the current step.
	public float m_Speed = 1.0f;
	
	private Vector3 m_InitialPosition;
	private int m_CurrentStep;
	
	protected override void DoStart()
	{
		m_InitialPosition = myTransform.position;
	}
	
	/// <summary>
	/// Steps add up, so two presses of +1 take it two steps along. The move itself happens over
	/// the next frames.
	/// </summary>
	public void ChangeStep(int amount)
	{
		m_CurrentStep += amount;
	}
	
	/// <summary>
	/// Moves straight at the current step and stops exactly on it; the base class passes the move
	/// on to anything standing on the platform.
	/// </summary>
	protected override void DoUpdate(float deltaTime)
	{
		Vector3 targetPosition = m_InitialPosition + m_StepOffset * m_CurrentStep;
		myTransform.position = Vector3.MoveTowards(myTransform.position, targetPosition, m_Speed * deltaTime);
	}
}
