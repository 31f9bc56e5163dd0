/*
 * Drives a vehicle's cannon each frame while the vehicle has input and is not stunned. Vertical
 * weapon input turns the cannon within its angle limits. The shoot input fires pooled projectiles
 * and effects with recoil, then blocks new shots for m_FiringTime. A sleeping vehicle's first shot
 * only wakes it and waits m_AwakingTime. Subclasses hook in through DoStart, DoUpdate, DoShoot and
 * StopShoot.
 */
using UnityEngine;


public class VehicleWeapon : MonoBehaviour
{
	public Transform m_Cannon;
	public Transform m_ProjectileSpawn;

	public GameObject m_ProjectilePrefab = null;
	public GameObject m_ShotEffect = null;

	public float m_AwakingTime = 1.0f;
	public float m_FiringTime;

	public float m_MinAngle;
	public float m_MaxAngle;

	public float m_RotationSpeed;
	public Vector3 m_RotationAxis;

	public Vector3 m_ShootRecoil;

	public AudioClip m_ShotSound = null;
	public AudioClip m_RotationSound = null;

	private float m_InitialAngle = 0.0f;
	private float m_CurrentAngle = 0.0f;
	
	private float m_FiringTimer = 0.0f;
	
	private Vehicle m_Vehicle = null;
	private Rigidbody m_Rigidbody = null;

	private CustomAudioSource m_AudioSource = null;

	private VehicleStateManager m_StateManager = null;

	public float CannonAngle
	{
		get { return m_CurrentAngle; }
	}

	public float CannonAnglePercentage
	{
		get
		{
			// Requires m_MaxAngle to differ from m_MinAngle. For example, limits of -30 and 60
			// with an angle of 15 give 45 / 90 = 0.5; a negative rotation speed reverses the
			// result, so 0.2 becomes 0.8.
			float percent = (m_CurrentAngle - m_MinAngle) / (m_MaxAngle - m_MinAngle);
			if ( m_RotationSpeed < 0.0f )
			{
				percent = 1 - percent;
			}
			return percent;
		}
	}

	public bool CanFire
	{
		get { return m_FiringTimer <= 0.0f; }
	}

	public bool IsDead { get; set; }
	public bool OutsideScriptTriggersShoot { get; set; }
	public bool ShootTriggered { get; set; }

	// Initialization
	void Start()
	{
		m_Vehicle = GetComponent<Vehicle>();
		if ( m_Vehicle == null )
		{
			// The Vehicle may sit on a parent object; its object supplies the rigidbody, audio
			// source and state manager used below.
			m_Vehicle = GetComponentInParent<Vehicle>();
		}

		m_Rigidbody = m_Vehicle.GetComponent<Rigidbody>();
		
		ObjectPool.Instance.RegisterPrefab(m_ProjectilePrefab, 10);
		ObjectPool.Instance.RegisterPrefab(m_ShotEffect, 10);
		
		m_InitialAngle = 0.0f;
		m_CurrentAngle = m_InitialAngle;

		m_AudioSource = m_Vehicle.GetComponent<CustomAudioSource>();

		m_StateManager = m_Vehicle.GetComponent<VehicleStateManager>();

		DoStart();
	}

	protected virtual void DoStart(){}

	void OnDisable()
	{
		StopShoot();
	}

	// Update
	void Update()
	{
		if ( m_Vehicle.CharacterInput != null && !m_StateManager.Stunned )
		{
			UpdateCannon();

			DoUpdate();

			// Update the firing stage
			if ( m_FiringTimer > 0.0f )
			{
				m_FiringTimer -= FrameTimeManager.FrameTime;
				if ( m_FiringTimer <= 0.0f )
				{
					m_StateManager.State = VehicleState.e_None;
					StopShoot();
				}
				
				// Releasing shoot or being stunned ends the shot early through StopShoot, but the
				// timer keeps running, so the next shot still waits for it.
				if ( m_Vehicle.CharacterInput.m_Shoot == false || m_StateManager.State == VehicleState.e_Stunned )
				{
					StopShoot();
				}
			}
			else if ( !IsDead )
			{
				// When another script drives firing, ShootTriggered replaces the player's shoot
				// button.
				bool shootInput = OutsideScriptTriggersShoot ? ShootTriggered : m_Vehicle.CharacterInput.m_Shoot;
				if ( shootInput )
				{
					Shoot();
				}
			}
		}
	}

	protected virtual void DoUpdate(){}

	// Cannon
	void UpdateCannon()
	{
		if ( m_Cannon != null )
		{
			// For example, angle 55, limit 60, speed 90, WeaponY 1 and a 0.1 s frame give 64,
			// clamped to 60, so the cannon turns by only 5; on a later frame with a zero delta the
			// rotation sound stops.
			float newCannonAngle = m_CurrentAngle + m_RotationSpeed * m_Vehicle.CharacterInput.WeaponY * FrameTimeManager.FrameTime;
			newCannonAngle = Mathf.Clamp( newCannonAngle, m_MinAngle, m_MaxAngle );
			float angle = newCannonAngle - m_CurrentAngle;
			// Rotate takes Euler angles in local space, so m_RotationAxis picks which local axis
			// turns.
			m_Cannon.Rotate(angle * m_RotationAxis);
			
			if ( m_AudioSource != null )
			{
				if ( angle != 0.0f )
				{
					m_AudioSource.Play( m_RotationSound, true );
				}
				else
				{
					m_AudioSource.Stop( m_RotationSound );
				}
			}
			
			m_CurrentAngle = newCannonAngle;
			
			// Wake up
			if ( m_StateManager.State == VehicleState.e_Sleeping && m_Vehicle.CharacterInput.Y != 0.0f )
			{
				m_StateManager.State = VehicleState.e_Idle;
			}
		}
	}

	// Shoot
	void Shoot()
	{
		// Sleeping to idle
		if ( m_StateManager.State == VehicleState.e_Sleeping )
		{
			// Awake
			m_StateManager.State = VehicleState.e_Idle;
			
			// Firing time
			m_FiringTimer = m_AwakingTime;
		}
		else
		{
			// Firing time
			m_FiringTimer = m_FiringTime;
			
			// Spawn shoot prefab
			if ( m_ProjectilePrefab != null )
			{
				GameObject projectile = ObjectPool.Instance.Instantiate(m_ProjectilePrefab, m_ProjectileSpawn.position, m_ProjectileSpawn.rotation);
				DoShoot( projectile );
			}
			
			if ( m_ShotEffect != null )
			{
				ObjectPool.Instance.Instantiate(m_ShotEffect, m_ProjectileSpawn.position, m_ProjectileSpawn.rotation);
			}
			
			if ( m_Rigidbody != null )
			{
				// Recoil is given in the spawn point's local space, converted to world space and
				// applied at the muzzle, so it can both push and twist the vehicle.
				m_Rigidbody.AddForceAtPosition( m_ProjectileSpawn.TransformDirection(m_ShootRecoil), m_ProjectileSpawn.position );
			}
			
			// Firing state
			if ( m_AudioSource != null )
			{
				m_AudioSource.PlayOneShotOverride( m_ShotSound );
			}
			
			m_StateManager.State = VehicleState.e_Shooting;
		}
	}

	protected virtual void DoShoot(GameObject projectile){}

	protected virtual void StopShoot()
	{
	}

	/// <summary>
	/// Resets only the stored angle used for clamping and for the percentage; m_Cannon's rotation
	/// is not changed.
	/// </summary>
	public void ResetAngle()
	{
		m_CurrentAngle = m_InitialAngle;
	}
}
