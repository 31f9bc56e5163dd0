/*
 * Base for drivable vehicles: Unity callbacks do shared setup and then call virtual Do* hooks that
 * subclasses override. Update and FixedUpdate drive the vehicle only while CharacterInput is set.
 * Each Update runs DoUpdate or DoStunnedUpdate, then updates facing and DoUpdateDirection, then
 * has the attached controller apply impulse and collisions. While input is null, links to the
 * driver in the hit box, the blink and the state manager are cleared.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour 
{

	public GameObject m_VehicleParticles;
	public bool m_RotatesWithInput = true;
	/// <summary>
	/// Starting CurrentDirection; input later sets it to 1 or -1.
	/// </summary>
	public int m_InitialDirection = 1;

	protected VehicleStateManager m_StateManager;
	protected ObjectPool m_ObjectPool;
	protected Transform m_Transform;
	protected ColliderObjectsManager m_ColliderObjectsManager;

	public NewSimpleCharacterInput CharacterInput { get; set; }
	public NewRaycastCharacterController Controller { get; set; }
	public int CurrentDirection { get; protected set; }
	public Transform MountPoint { get; protected set; }
	public VehicleStateManager StateManager { get { return m_StateManager; } }

	public bool DisabledByPlayer { get; set; }

	public NewSimpleHealth VehicleHealth { get { return m_HitBox.Health; } }

	public float MaxSpeed { get; set; }
	public Vector2 Velocity { get; protected set; }

	private HitBox m_HitBox;
	private CharacterBlink m_Blink;

	protected NewRaycastCharacterController m_AttachedController;
	protected ControllerStateManager m_DriverStateManager;

	void Awake()
	{
		CharacterInput = GetComponent<NewSimpleCharacterInput>();
		CurrentDirection = m_InitialDirection;

		MountPoint mountPoint = GetComponentInChildren<MountPoint>();
		if(mountPoint != null)
		{
			this.MountPoint = mountPoint.transform;
		}

		m_StateManager = GetComponent<VehicleStateManager>();
		m_HitBox = GetComponentInChildren<HitBox>();

		m_Blink = GetComponent<CharacterBlink>();

		m_Transform = transform;

		m_AttachedController = GetComponent<NewRaycastCharacterController>();
		Controller = m_AttachedController;

		// DoAwake runs last, so overrides can use the fields set above.
		DoAwake();
	}

	protected virtual void DoAwake()
	{

	}

	void Start()
	{
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;

		m_ObjectPool = ObjectPool.Instance;
		m_ObjectPool.RegisterPrefab(m_VehicleParticles, 5);

		// Runs after m_ObjectPool is set, so overrides see the pool.
		DoStart();
	}

	protected virtual void DoStart()
	{

	}

	void Update()
	{
		// Cleared at the start of every Update; VehicleHealth.OnDisable reads it.
		DisabledByPlayer = false;
		if(CharacterInput != null)
		{
			if(m_HitBox != null && m_HitBox.Hero == null)
			{
				m_HitBox.Hero = Controller;
			}
			if(m_DriverStateManager == null)
			{
				// Fetched once through the controller's component cache, and dropped when input
				// goes null.
				m_DriverStateManager = Controller.ComponentCache.RetrieveComponent<ControllerStateManager>();
			}
			if(m_Blink != null && m_Blink.Controller == null)
			{
				m_Blink.Controller = Controller;
			}
			if(!m_StateManager.Stunned)
			{
				DoUpdate();
			}
			else
			{
				DoStunnedUpdate();
			}

			// Facing follows the sign of input after DoUpdate, so subclasses see the previous
			// facing during this frame's update.
			if(m_RotatesWithInput && CharacterInput.X != 0.0f)
			{
				CurrentDirection = (int)Mathf.Sign(CharacterInput.X);
			}

			DoUpdateDirection();

			if(m_AttachedController != null)
			{
				m_AttachedController.ApplyImpulse();
				m_AttachedController.UpdateCollisions();
			}
		}
		else
		{
			if(m_HitBox != null && m_HitBox.Hero != null)
			{
				m_HitBox.Hero = null;
			}
			if(m_Blink != null && m_Blink.Controller != null)
			{
				m_Blink.Controller = null;
			}
			if(m_DriverStateManager != null)
			{
				m_DriverStateManager = null;
			}
		}
	}

	protected virtual void DoUpdate()
	{

	}

	protected virtual void DoStunnedUpdate()
	{

	}

	protected virtual void DoUpdateDirection()
	{

	}

	void FixedUpdate()
	{
		if(CharacterInput != null)
		{
			DoFixedUpdate();
		}
	}

	protected virtual void DoFixedUpdate()
	{

	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start, so on the first enable the pool is still null and no
		// particles spawn.
		if (m_ObjectPool != null && m_VehicleParticles != null)
		{
			m_ObjectPool.Instantiate(m_VehicleParticles, m_Transform.position, Quaternion.identity);
		}
		DoOnEnable();
	}

	protected virtual void DoOnEnable()
	{
		
	}

	void OnDisable()
	{
		if (m_ObjectPool != null && m_VehicleParticles != null)
		{
			m_ObjectPool.Instantiate(m_VehicleParticles, m_Transform.position, Quaternion.identity);
		}
		DoOnDisable();
	}

	protected virtual void DoOnDisable()
	{

	}

	public void Stun(float direction)
	{
		DoStun(direction);
	}

	protected virtual void DoStun(float direction)
	{
		
	}

}
