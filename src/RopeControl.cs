using UnityEngine;

/// <summary>
/// The top of a rope, where it hangs from; its sections (Rope, RopeCollider) are its children.
/// The rope swings as a pendulum of its length by turning this transform about z. Characters
/// hanging from it push the swing with their sideways input.
/// </summary>
public class RopeControl : MonoBehaviour
{
	// Multiplies the rope's swing speed given to a character jumping off it.
	public float ropeVelocityFactor = 1.33f;
	
	// Power of the cosine of the rope's tilt that scales the height of a jump off it; 0 keeps the
	// full jump whatever the tilt.
	public float jumpFlattenFactor = 1.0f;
	
	// Angular acceleration, in degrees per second squared, that full sideways input gives.
	public float swingForce = 90.0f;
	
	// Share of the swing speed lost each second.
	public float swingDamping = 0.5f;
	
	// Largest angle, in degrees, the rope swings either side of where it hangs at rest.
	public float maxSwingAngle = 60.0f;
	
	private Transform m_Transform;
	private Vector3 m_RestEulerAngles;
	
	// Swing angle from rest and its speed, in degrees and degrees per second; positive is
	// anticlockwise, the bottom of the rope moving right.
	private float m_Angle;
	private float m_AngularVelocity;
	
	// Sideways input gathered from the characters since the last Update.
	private float m_SwingInput;
	
	private float m_Length;
	
	// Distance from the top to the far end of the lowest section, measured at rest.
	public float Length
	{
		get { return m_Length; }
	}
	
	private void Awake()
	{
		m_Transform = transform;
		m_RestEulerAngles = m_Transform.localEulerAngles;
		
		Vector3 down = -m_Transform.up;
		foreach(Rope section in GetComponentsInChildren<Rope>())
		{
			float sectionEnd = Vector3.Dot(section.transform.position - m_Transform.position, down);
			if(section.collider != null)
			{
				sectionEnd = Vector3.Dot(section.collider.bounds.center - m_Transform.position, down)
					+ section.collider.bounds.extents.y;
			}
			m_Length = Mathf.Max(m_Length, sectionEnd);
		}
	}
	
	private void Update()
	{
		float frameTime = FrameTimeManager.FrameTime;
		if(frameTime > 0)
		{
			float input = Mathf.Clamp(m_SwingInput, -1.0f, 1.0f);
			
			// Gravity pulls the rope back towards rest like a pendulum of the rope's length.
			float gravityAcceleration = -Mathf.Abs(Physics.gravity.y) / Mathf.Max(m_Length, 0.01f)
				* Mathf.Sin(m_Angle * Mathf.Deg2Rad) * Mathf.Rad2Deg;
			
			m_AngularVelocity += (gravityAcceleration + input * swingForce) * frameTime;
			m_AngularVelocity -= m_AngularVelocity * Mathf.Clamp01(swingDamping * frameTime);
			m_Angle += m_AngularVelocity * frameTime;
			
			// At the largest angle the swing stops and falls back.
			if(Mathf.Abs(m_Angle) > maxSwingAngle)
			{
				m_Angle = Mathf.Sign(m_Angle) * maxSwingAngle;
				m_AngularVelocity = 0;
			}
			
			m_Transform.localEulerAngles = new Vector3(m_RestEulerAngles.x, m_RestEulerAngles.y, m_RestEulerAngles.z + m_Angle);
		}
		m_SwingInput = 0;
	}
	
	// Adds a character's sideways input (-1 to 1) to this frame's push on the swing.
	public void AddSwingInput(float input)
	{
		m_SwingInput += input;
	}
	
	/// <summary>
	/// Velocity of a point of the rope, in world units per second, from the swing's turning speed
	/// about the top.
	/// </summary>
	public Vector3 GetSwingVelocity(Vector3 worldPosition)
	{
		Vector3 fromTop = worldPosition - m_Transform.position;
		float angularVelocity = m_AngularVelocity * Mathf.Deg2Rad;
		return new Vector3(-angularVelocity * fromTop.y, angularVelocity * fromTop.x, 0);
	}
}
