/*
 * Moves a visual wheel to its WheelCollider's suspension height and spins it at the collider's
 * rpm.
 */
using UnityEngine;

public class WheelRotationControl : MonoBehaviour
{
	public WheelCollider m_WheelCollider = null;
	
	private Transform m_Transform = null;
	private Transform m_Parent = null;
	
	void Start()
	{
		m_Transform = transform;
		m_Parent = m_Transform.parent;
	}

	void Update()
	{
		if ( m_WheelCollider.suspensionDistance != 0.0f )
		{
			WheelHit hit;
			m_WheelCollider.GetGroundHit(out hit);
			
			Vector3 pos = m_Transform.localPosition;
			Vector3 wheelPos;
			// On the ground, the centre sits one radius above the contact point; in the air, it
			// hangs at full suspension travel. Only the y value in the parent's space is copied.
			if ( hit.collider != null ){ wheelPos = hit.point + m_WheelCollider.radius * m_WheelCollider.transform.up; }
			else{ wheelPos = m_WheelCollider.transform.position - m_WheelCollider.transform.up * m_WheelCollider.suspensionDistance; }
			wheelPos = m_Parent.InverseTransformPoint( wheelPos );
			pos.y = wheelPos.y;
			m_Transform.localPosition = pos;
		}
		
		// rpm / 60 * 360 gives degrees per second, so 120 rpm over a 0.02 s frame turns 14.4
		// degrees about local x.
		m_Transform.Rotate(m_WheelCollider.rpm / 60 * 360 * Time.deltaTime, 0, 0);
	}
}
