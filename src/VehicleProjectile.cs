/*
 * Pooled projectile. Each enable shows it again and launches it along m_ForwardDirection, turned
 * by its rotation, at m_InitialForwardSpeed. Every frame it points the chosen local axis along its
 * velocity and rolls about that axis to keep the chosen right axis where it pointed at launch. A
 * collision, trigger or LifeTime death explodes it: DoExplode runs, the object is hidden and made
 * kinematic, and after m_DestroyDelay the LifeTime is killed. For m_AvoidSenderTagDelay seconds
 * after launch, hits on m_SenderTag objects are ignored.
 */
using UnityEngine;

public class VehicleProjectile : MonoBehaviour 
{
	public enum Direction
	{
		e_Up = 0,
		e_Down,
		e_Right,
		e_Left,
		e_Forward,
		e_Back
	}

	public string m_EnemyTag;
	public string m_SenderTag;
	public float m_InitialForwardSpeed;
	public Direction m_ForwardDirection;
	public Direction m_RightDirection;
	public float m_DestroyDelay = 0.5f;
	public float m_AvoidSenderTagDelay = 0.5f;
	
	private Vector3 m_DirectionVector;
	private Vector3 m_RightVector;

	private Rigidbody m_Rigidbody;
	/// <summary>
	/// Protected so subclasses such as ExplosiveProjectile can place spawned objects at the
	/// projectile.
	/// </summary>
	protected Transform m_Transform;
	
	private string m_Tag;
	private float m_Timer;
	private float m_AvoidTimer;
	private Renderer[] m_Renderers;
	private Collider[] m_Colliders;
	private CharacterBlink m_CharacterBlink;
	private LifeTime m_LifeTime;

	private void OnEnable()
	{
		// Init runs on the first enable; a set m_Rigidbody marks it as done.
		if(m_Rigidbody == null)
		{
			Init();
		}

		// Must come before the velocity is set, because a kinematic body does not take velocity.
		EnableObject(true);

		// Read again after each launch so the roll keeps the right axis where it pointed at this
		// enable.
		GetRightVector();

		// Zero means no kill is pending; Explode sets it to m_DestroyDelay.
		m_Timer = 0.0f;
		// Opens the window in which sender-tagged colliders do not cause an explosion.
		m_AvoidTimer = m_AvoidSenderTagDelay;
			
		if(m_Rigidbody != null)
		{
			// Turns the local launch axis into world space; e.g. e_Up with speed 10 gives 10 units
			// per second along transform.up.
			m_Rigidbody.velocity = m_Transform.rotation * m_DirectionVector * m_InitialForwardSpeed;
		}
	}
	
	private void Init()
	{
		// Own tag is cached so OnCollisionEnter can ignore colliders that share it.
		m_Tag = tag;
		m_Transform = GetComponent<Transform>();
		m_Rigidbody = GetComponent<Rigidbody>();
		
		GetForwardVector();
		GetRightVector();
		
		m_Renderers = GetComponentsInChildren<Renderer>();
		m_Colliders = GetComponentsInChildren<Collider>();
		
		m_LifeTime = GetComponent<LifeTime>();
		
		if(m_LifeTime == null)
		{
			m_LifeTime = GetComponentInParent<LifeTime>();
		}
		
		if(m_LifeTime != null)
		{
			// Lifetime expiry reaches Explode through DeathEvent with a null collider.
			m_LifeTime.RegisterDeathEventListener(DeathEvent);
		}
		
		m_CharacterBlink = GetComponent<CharacterBlink>();
		
		// Subclass hook, run after every cache above is filled.
		DoInit();
	}
	
	protected virtual void DoInit()
	{
	}
	
	private void Update()
	{
		SetForwardDirection();
		
		if(m_Timer > 0.0f)
		{
			m_Timer -= FrameTimeManager.FrameTime;
			
			// The countdown only runs after Explode, and this step needs a LifeTime on the object
			// or a parent.
			if(m_Timer <= 0.0f)
			{
				m_LifeTime.Kill();
			}
		}
		
		if(m_AvoidTimer > 0.0f)
		{
			m_AvoidTimer -= FrameTimeManager.FrameTime;
		}
	}
	
	private void SetForwardDirection()
	{
		// A zero velocity has no direction, so the orientation is left as it is.
		if(m_Rigidbody != null && m_Rigidbody.velocity != Vector3.zero)
		{
			Vector3 velocity = m_Rigidbody.velocity.normalized;
			
			switch(m_ForwardDirection)
			{
			case Direction.e_Back:
				m_Transform.forward = -velocity;
				break;
			case Direction.e_Down:
				m_Transform.up = -velocity;
				break;
			case Direction.e_Forward:
				m_Transform.forward = velocity;
				break;
			case Direction.e_Left:
				m_Transform.right = -velocity;
				break;
			case Direction.e_Right:
				m_Transform.right = velocity;
				break;
			case Direction.e_Up:
				m_Transform.up = velocity;
				break;
			}
			
			// Signed angle about the velocity axis, -180 to 180 degrees; the roll below turns about
			// the velocity axis by minus this angle.
			float angle = 0.0f;
			
			switch(m_RightDirection)
			{
			case Direction.e_Back:
				angle = SignedAngle(m_RightVector, -m_Transform.forward, velocity);
				break;
			case Direction.e_Down:
				angle = SignedAngle(m_RightVector, -m_Transform.up, velocity);
				break;
			case Direction.e_Forward:
				angle = SignedAngle(m_RightVector, m_Transform.forward, velocity);
				break;
			case Direction.e_Left:
				angle = SignedAngle(m_RightVector, -m_Transform.right, velocity);
				break;
			case Direction.e_Right:
				angle = SignedAngle(m_RightVector, m_Transform.right, velocity);
				break;
			case Direction.e_Up:
				angle = SignedAngle(m_RightVector, m_Transform.up, velocity);
				break;
			}
			
			// Rolls by the negative signed angle, so the chosen right axis turns back toward
			// m_RightVector; an axis 30 degrees off around velocity is turned back by 30.
			m_Transform.RotateAround(m_Transform.position, velocity, -angle);
		}
	}
	
	private static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
	{
		// Vector3.Angle gives 0 to 180 degrees, and the cross product's side of axis sets the
		// sign. From Vector3.right to Vector3.forward about Vector3.up gives -90, because the
		// cross product points down.
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(Vector3.Cross(from, to), axis) < 0.0f ? -angle : angle;
	}
	
	private void GetForwardVector()
	{
		// Stores a local axis constant, which OnEnable turns into world space with the rotation.
		switch(m_ForwardDirection)
		{
		case Direction.e_Back:
			m_DirectionVector = Vector3.back;
			break;
		case Direction.e_Down:
			m_DirectionVector = Vector3.down;
			break;
		case Direction.e_Forward:
			m_DirectionVector = Vector3.forward;
			break;
		case Direction.e_Left:
			m_DirectionVector = Vector3.left;
			break;
		case Direction.e_Right:
			m_DirectionVector = Vector3.right;
			break;
		case Direction.e_Up:
			m_DirectionVector = Vector3.up;
			break;
		}
	}
	
	private void GetRightVector()
	{
		// Reads a world axis from the current transform, so m_Transform must already be set by
		// Init.
		switch(m_RightDirection)
		{
		case Direction.e_Back:
			m_RightVector = -m_Transform.forward;
			break;
		case Direction.e_Down:
			m_RightVector = -m_Transform.up;
			break;
		case Direction.e_Forward:
			m_RightVector = m_Transform.forward;
			break;
		case Direction.e_Left:
			m_RightVector = -m_Transform.right;
			break;
		case Direction.e_Right:
			m_RightVector = m_Transform.right;
			break;
		case Direction.e_Up:
			m_RightVector = m_Transform.up;
			break;
		}
	}
	
	private void OnCollisionEnter(Collision collisionInfo)
	{
		// Colliders with the projectile's own tag never cause an explosion.
		if(!collisionInfo.collider.CompareTag(m_Tag))
		{
			if(m_AvoidTimer <= 0.0f || !collisionInfo.collider.CompareTag(m_SenderTag))
			{
				Explode(collisionInfo.collider);
			}
		}
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		// Trigger hits skip the own-tag check that collisions apply.
		if(m_AvoidTimer <= 0.0f || !otherCollider.CompareTag(m_SenderTag))
		{
			Explode(otherCollider);
		}
	}

	private void DeathEvent()
	{
		// DoExplode overrides must accept a null collider on this path.
		Explode(null);
	}
	
	private void Explode(Collider otherCollider)
	{
		DoExplode(otherCollider);
		
		EnableObject(false);
		
		// Starts the delay after which Update kills the LifeTime.
		m_Timer = m_DestroyDelay;
	}
	
	protected virtual void DoExplode(Collider collider)
	{
	}

	private void EnableObject(bool isEnabled)
	{
		foreach(Collider collider in m_Colliders)
		{
			collider.enabled = isEnabled;
		}
		
		foreach(Renderer renderer in m_Renderers)
		{
			// ParticleRenderer components keep their state when the projectile is hidden or shown.
			if(! (renderer is ParticleRenderer))
			{
				renderer.enabled = isEnabled;
			}
		}
		
		if(m_Rigidbody != null)
		{
			// A hidden projectile is kinematic, so physics stops moving it until the next enable.
			m_Rigidbody.isKinematic = !isEnabled;
		}
		
		if(m_CharacterBlink != null)
		{
			// Blinking runs only while the projectile is visible.
			if(isEnabled)
			{
				m_CharacterBlink.StartBlink();
			}
			else
			{
				m_CharacterBlink.StopBlink();
			}
		}
	}
}
