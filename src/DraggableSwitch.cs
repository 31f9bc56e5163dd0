/*
 * Turns a draggable object into a lever along x: the switch is on once the object has gone
 * m_TriggeringOffset past its start x, and dragging is stopped beyond either end of that range.
 */
using UnityEngine;

public class DraggableSwitch : MonoBehaviour {
	
	private float m_StartX;
	public float m_TriggeringOffset = 1.0f;
	public float m_TriggeringThreshold = 0.1f;
	
	private float m_FinishingX;
	
	private Draggable m_Draggable;
	private Switch m_Switch;
	
	// Use this for initialization
	void Start () {
	
		m_Draggable = GetComponent<Draggable>();
		m_Switch = GetComponent<Switch>();
		
		m_StartX = transform.position.x;
		m_FinishingX = m_StartX + m_TriggeringOffset;
	}
	
	// Update is called once per frame
	private void LateUpdate () 
	{
		// Example: start 0, offset 1 gives finish 1; at x 1.2 both signs are positive, so the
		// switch is on, and at x 0.5 the signs differ, so it is off. Mathf.Sign(0) is 1, so
		// sitting exactly on the finish counts as on. A negative offset works the same way
		// mirrored.
		if (Mathf.Sign(transform.position.x - m_FinishingX) == Mathf.Sign(m_FinishingX - m_StartX))
		{
			m_Switch.SwitchOn();
		}
		else 
		{
			m_Switch.SwitchOff();
		}
		
		Vector3 velocity = m_Draggable.Velocity;
		
		// Stops only when moving further outward past an end, so dragging back inward is still
		// allowed.
		if ((velocity.x > 0 && transform.position.x > Mathf.Max(m_StartX, m_FinishingX)) ||
		    velocity.x < 0 && transform.position.x < Mathf.Min(m_StartX, m_FinishingX))
		{
			m_Draggable.StopMovement(true);
		}
		else if (m_Draggable.m_HorizontalForbiddenDirection != 0.0f && velocity.x != 0 &&
			Mathf.Sign(velocity.x) != m_Draggable.m_HorizontalForbiddenDirection)
		{
			m_Draggable.StopMovement(false);
		}
	}
}
