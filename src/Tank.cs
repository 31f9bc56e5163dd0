/*
 * Moves a wheeled tank in the z = 0 plane by setting WheelCollider torques and adding forces to
 * its Rigidbody. Each frame DoUpdate refreshes the grounded flag from the wheels and clears
 * m_Force. UpdateWheels then sets torque and brakes, UpdateRockets adds booster thrust,
 * UpdateSideMovement adds air steering and drag, and UpdateState picks the vehicle state.
 * DoFixedUpdate then applies m_Force plus any one-shot stun force, caps speed along the tank's
 * local x axis and rights the body while airborne. Grounding uses hysteresis, and the booster is
 * blocked briefly after each landing.
 */
using UnityEngine;

public class Tank : Vehicle {

	[System.Serializable]
	public class TankDetails
	{
		public float m_JumpHorizonalForce;
		public float m_JumpForce;
		public float m_JumpDuration;
		public float m_Torque;
		public float m_BrakeTorque;
		public float m_DragForce;
		public float m_MaxSpeed;
		public float m_LandingDuration = 0.5f;
		public float m_AirborneDragMultiplier = 1.0f;
		public float m_MaxSpeedForIdle = 0.5f;
		public float m_StunForce = 10000.0f;
		/// <summary>
		/// Wheels that must touch ground for an airborne tank to count as grounded; once grounded,
		/// it stays grounded until no wheel touches.
		/// </summary>
		public int m_MinNumberOfGroundedFeetForGrounded = 4;
		public float m_RotationSpeed = 5.0f;
		public float m_MaxAngle = 45.0f;
		public float m_CenterOfMassVerticalOffset = -1.0f;
		public float m_IdleTimeBeforeSleep = 5.0f;
		public ParticleEmitter[] m_SmokeParticlesEmitters;
		public ParticleEmitter m_JumpParticlesEmitter;
		public Light m_JumpLight;
		public AudioClip m_EngineSound;
		public AudioClip m_BoosterSound;
		public AudioClip m_LandingSound;
		public GameObject m_LandingParticlesPrefab;
	}
	public TankDetails m_TankDetails = new TankDetails();

	/// <summary>
	/// Remaining booster time: refilled when the booster is pressed on the ground, counted down
	/// while it is held, and used to taper thrust.
	/// </summary>
	private float m_JumpTimer;
	private float m_LandedTimer;
	private float m_IdleTimer;

	private WheelCollider[] m_WheelColliders;

	private bool m_IsGrounded;
	private bool m_PreviousGrounded;

	private int m_NumberOfGroundedWheels;

	private CustomAudioSource m_AudioSource;

	/// <summary>
	/// Summed by the Update-phase helpers and applied in DoFixedUpdate; cleared at the start of
	/// each DoUpdate and DoStunnedUpdate.
	/// </summary>
	private Vector3 m_Force;
	/// <summary>
	/// Set by DoStun, applied in the next DoFixedUpdate and then cleared, so it acts for one
	/// physics step.
	/// </summary>
	private Vector3 m_StunForce;

	private Vector3 m_InitialUp;

	protected override void DoAwake()
	{
		m_WheelColliders = GetComponentsInChildren<WheelCollider>();

		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y += m_TankDetails.m_CenterOfMassVerticalOffset;
		rigidbody.centerOfMass = centerOfMass;

		m_AudioSource = GetComponent<CustomAudioSource>();

		StateManager.RegisterListener(UpdateStateEvent);

		m_InitialUp = m_Transform.up;
		MaxSpeed = m_TankDetails.m_MaxSpeed;
	}

	protected override void DoStart()
	{
		if (m_ObjectPool != null)
		{
			m_ObjectPool.RegisterPrefab(m_TankDetails.m_LandingParticlesPrefab, 4);
		}
	}

	protected override void DoOnEnable()
	{
		if (m_AudioSource != null)
		{
			m_AudioSource.Play(m_TankDetails.m_EngineSound, true);
		}
	}

	protected override void DoOnDisable()
	{
		if(!rigidbody.isKinematic)
			rigidbody.velocity = Vector3.zero;
		foreach(WheelCollider wheelCollider in m_WheelColliders)
		{
			wheelCollider.motorTorque = 0.0f;
		}

		if(m_AudioSource != null)
		{
			m_AudioSource.StopAllSounds();
		}
	}

	protected override void DoUpdate()
	{
		if(m_AudioSource != null && !m_AudioSource.IsPlaying(m_TankDetails.m_EngineSound))
		{
			m_AudioSource.Play(m_TankDetails.m_EngineSound, true);
		}

		Vector3 newPosition = m_Transform.position;
		newPosition.z = 0.0f;
		m_Transform.position = newPosition;

		// The old flag is kept before IsGrounded recomputes it, so UpdateRockets can spot the
		// frame of touchdown.
		m_PreviousGrounded = m_IsGrounded;
		IsGrounded();

		m_Force = Vector3.zero;

		UpdateWheels();
		UpdateRockets();
		UpdateSideMovement();
		UpdateState();

		Velocity = rigidbody.velocity;
	}

	protected override void DoStunnedUpdate()
	{
		// While stunned, every wheel brakes with no drive, and m_Force is cleared so only the stun
		// force reaches the body.
		foreach(WheelCollider wc in m_WheelColliders)
		{
			wc.motorTorque = 0;
			wc.brakeTorque = m_TankDetails.m_BrakeTorque;
		}

		m_Force = Vector3.zero;

		Vector3 newPosition = m_Transform.position;
		newPosition.z = 0.0f;
		m_Transform.position = newPosition;
	}

	protected override void DoFixedUpdate()
	{
		rigidbody.AddForce(m_Force + m_StunForce);
		m_StunForce = Vector3.zero;

		if(!rigidbody.isKinematic)
		{
			// Caps speed along the tank's own x axis and keeps the other components; with
			// m_MaxSpeed 10, a local x velocity of -12 becomes -10.
			if(Mathf.Abs(m_Transform.InverseTransformVector(rigidbody.velocity).x) >= m_TankDetails.m_MaxSpeed)
			{
				Vector3 velocity = m_Transform.InverseTransformVector(rigidbody.velocity);
				velocity.x = Mathf.Sign(velocity.x) * m_TankDetails.m_MaxSpeed;
				rigidbody.velocity = m_Transform.TransformVector(velocity);
			}
		}

		UpdateRotation();
	}

	protected override void DoUpdateDirection()
	{
		if(m_RotatesWithInput && CharacterInput.X != 0.0f)
		{
			CurrentDirection = (int)Mathf.Sign(CharacterInput.X);
		}
	}

	private void UpdateRotation()
	{
		if(!m_IsGrounded)
		{
			// Only while airborne: turns the tank's up toward the opposite of gravity, at
			// m_RotationSpeed times frame time per call.
			m_Transform.up = Vector3.Slerp(m_Transform.up, -Controller.GravityDirection, m_TankDetails.m_RotationSpeed * Controller.RealFrameTime);
		}
	}

	private void UpdateWheels()
	{
		// Vehicle.Update changes CurrentDirection only after DoUpdate. On the first frame of a
		// reversal, with CurrentDirection 1, X -0.5 and m_Torque 100, this gives -50, and with
		// m_RotatesWithInput the Abs makes it 50.
		float torque = CurrentDirection * CharacterInput.X * m_TankDetails.m_Torque;
		if(m_RotatesWithInput)
		{
			torque = Mathf.Abs(torque);
		}
		// No drive while stunned, or when overall speed exceeds m_MaxSpeed and the torque would
		// add to it: whenever rotating with input, otherwise when the torque sign matches the sign
		// of world x velocity.
		if(m_StateManager.State == VehicleState.e_Stunned || (rigidbody.velocity.magnitude > m_TankDetails.m_MaxSpeed && (m_RotatesWithInput || Mathf.Sign(torque) == Mathf.Sign(rigidbody.velocity.x))))
		{
			torque = 0.0f;
		}
		float brakeTorque = 0.0f;
		if( CharacterInput.X == 0.0f || m_StateManager.State == VehicleState.e_Stunned)
		{
			brakeTorque = m_TankDetails.m_BrakeTorque;
		}

		if(m_IsGrounded)
		{
			// Tilt recovery while grounded and leaning past m_MaxAngle: full torque with its sign
			// set by the side of the lean, and brakes released. With gravity (0,-1,0),
			// invertedDirection is (-1,0,0), so a tank leaning toward -x gets sign +1.
			float angle = Vector3.Angle(-Controller.GravityDirection, m_Transform.up);
			if(angle > m_TankDetails.m_MaxAngle)
			{
				Vector3 invertedDirection = Vector3.Cross(Vector3.forward, -Controller.GravityDirection);
				float sign = Mathf.Sign(Vector3.Dot(m_Transform.up, invertedDirection));
				torque = m_TankDetails.m_Torque * -CurrentDirection * sign;
				brakeTorque = 0.0f;
			}	
		}

		foreach(WheelCollider wc in m_WheelColliders)
		{
			wc.motorTorque = torque;
			wc.brakeTorque = brakeTorque;
		}

		if(m_TankDetails.m_SmokeParticlesEmitters != null)
		{
			float velocity = Vector3.Dot(rigidbody.velocity, m_Transform.right);
			if(m_IsGrounded && (brakeTorque == 0.0f || Mathf.Abs(velocity) >= m_TankDetails.m_MaxSpeedForIdle))
			{
				foreach(ParticleEmitter emitter in m_TankDetails.m_SmokeParticlesEmitters)
				{
					emitter.emit = true;
				}
			}
			else
			{
				foreach(ParticleEmitter emitter in m_TankDetails.m_SmokeParticlesEmitters)
				{
					emitter.emit = false;
				}
			}

			if(!m_RotatesWithInput)
			{
				foreach(ParticleEmitter emitter in m_TankDetails.m_SmokeParticlesEmitters)
				{
					Vector3 particlePosition = emitter.transform.position;

					float distanceToChange = Vector3.Dot(m_Transform.right, particlePosition - m_Transform.position);
					// Puts each emitter on the side of the tank opposite its velocity along right,
					// keeping its distance on that axis; Mathf.Sign(0) is 1, so at rest the
					// emitters go to the -x side.
					particlePosition.x = m_Transform.position.x - Mathf.Sign(velocity) * Mathf.Abs(distanceToChange);

					emitter.transform.position = particlePosition;
				}
			}
		}
	}

	private void UpdateRockets()
	{
		// Counts down every frame. The else branch at the end resets it on every airborne frame,
		// so it measures time since touchdown.
		m_LandedTimer -= Controller.RealFrameTime;

		bool isJumping = false;
		if(CharacterInput.m_VehicleBooster)
		{
			if(!m_IsGrounded || m_LandedTimer <= 0.0f)
			{
				m_JumpTimer -= Controller.RealFrameTime;
				if(m_JumpTimer > 0.0f)
				{
					isJumping = true;
					// Thrust tapers linearly: with m_JumpForce 100, m_JumpDuration 1 and
					// m_JumpTimer 0.25, this adds -GravityDirection times 25.
					m_Force += -Controller.GravityDirection * m_TankDetails.m_JumpForce * (m_JumpTimer / m_TankDetails.m_JumpDuration);
				}
			}
		}

		if(m_TankDetails.m_JumpParticlesEmitter != null)
		{
			m_TankDetails.m_JumpParticlesEmitter.emit = isJumping;
		}
		if(m_TankDetails.m_JumpLight != null)
		{
			m_TankDetails.m_JumpLight.enabled = isJumping;
		}

		if(m_AudioSource != null)
		{
			if(isJumping)
			{
				m_AudioSource.Play(m_TankDetails.m_BoosterSound, false);
			}
			else
			{
				m_AudioSource.Stop(m_TankDetails.m_BoosterSound);
			}
		}

		if(m_IsGrounded)
		{
			if(CharacterInput.m_VehicleBoosterDown)
			{
				// The thrust check above has already run this frame, so thrust from a fresh press
				// starts on the next frame.
				m_JumpTimer = m_TankDetails.m_JumpDuration;
			}

			// Touchdown edge: grounded now but not last frame, so the landing sound and pooled
			// particles fire once per landing.
			if(!m_PreviousGrounded)
			{
				if(m_AudioSource != null)
					m_AudioSource.PlayOneShot(m_TankDetails.m_LandingSound);
				if(m_ObjectPool != null)
					m_ObjectPool.Instantiate(m_TankDetails.m_LandingParticlesPrefab, m_Transform.position, m_Transform.rotation);
			}
		}
		else
		{
			m_LandedTimer = m_TankDetails.m_LandingDuration;
		}

	}

	private void UpdateSideMovement()
	{
		if(!m_IsGrounded)
		{
			if(CharacterInput.m_VehicleBooster && m_JumpTimer > 0.0f && CharacterInput.X != 0.0f)
			{
				if(Mathf.Abs(rigidbody.velocity.x) <= m_TankDetails.m_MaxSpeed || Mathf.Sign(CharacterInput.X) != Mathf.Sign(rigidbody.velocity.x))
				{
					Vector3 invertedDirection = -Vector3.Cross(Vector3.forward, -Controller.GravityDirection);

					m_Force += invertedDirection * m_TankDetails.m_JumpHorizonalForce * CharacterInput.X;
				}
			}
		}

		// Drag acts with no input or with input against local x motion, and scales with speed
		// along right: with m_DragForce 2 and 5 units/s on the ground, it is 10 against the
		// motion.
		if(CharacterInput.X == 0.0f || Mathf.Sign(CharacterInput.X) == -Mathf.Sign(m_Transform.InverseTransformVector(rigidbody.velocity).x))
		{
			float dragMultiplier = 1.0f;
			if(!m_IsGrounded)
			{
				dragMultiplier = m_TankDetails.m_AirborneDragMultiplier;
			}
			m_Force += -m_Transform.right * m_TankDetails.m_DragForce * dragMultiplier * Vector3.Dot(m_Transform.right, rigidbody.velocity);
		}
	}

	private void UpdateState()
	{
		// Stunned and Shooting are left alone. Otherwise the booster gives Jumping, input with
		// real motion gives Moving, a running idle countdown may lead to Sleeping, and any other
		// non-sleeping case becomes Idle.
		if(m_StateManager.State != VehicleState.e_Stunned && m_StateManager.State != VehicleState.e_Shooting)
		{
			if(CharacterInput.m_VehicleBooster)
			{
				m_StateManager.State = VehicleState.e_Jumping;
			}
			else if(Mathf.Abs(Vector3.Dot(rigidbody.velocity, m_Transform.right)) > m_TankDetails.m_MaxSpeedForIdle && CharacterInput.X != 0.0f)
			{
				m_StateManager.State = VehicleState.e_Moving;
			}
			else if(m_StateManager.State == VehicleState.e_Idle && m_IdleTimer > 0.0f)
			{
				if(CharacterInput.Y != 0.0f)
				{
					m_IdleTimer = m_TankDetails.m_IdleTimeBeforeSleep;
				}
				m_IdleTimer -= Controller.RealFrameTime;

				// Sleep needs a driver state manager that allows it and is not mounted; vertical
				// input above restarts the countdown.
				if(m_IdleTimer <= 0.0f && m_DriverStateManager != null && m_DriverStateManager.AllowedToSleep && !m_DriverStateManager.Mounted)
				{
					m_StateManager.State = VehicleState.e_Sleeping;
				}
			}
			else if(m_StateManager.State != VehicleState.e_Sleeping)
			{
				m_StateManager.State = VehicleState.e_Idle;
			}
		}
	}

	protected override void DoStun(float direction)
	{
		// Knockback points up and away from the given side: with direction 1, up (0,1,0) and right
		// (1,0,0), this is about (-7071, 7071, 0) with the default 10000.
		m_StunForce = (m_Transform.up - m_Transform.right * direction).normalized * m_TankDetails.m_StunForce;
		m_Force = Vector3.zero;
	}

	private void UpdateStateEvent(VehicleState previousState, VehicleState currentState)
	{
		if(currentState == VehicleState.e_Idle)
		{
			m_IdleTimer = m_TankDetails.m_IdleTimeBeforeSleep;
		}
	}

	private void IsGrounded()
	{
		m_NumberOfGroundedWheels = 0;

		WheelHit wheelHit;
		foreach(WheelCollider wheel in m_WheelColliders)
		{
			if(wheel.isGrounded)
			{
				wheel.GetGroundHit(out wheelHit);
				if(!wheelHit.collider.CompareTag("NotGround"))
				{
					m_NumberOfGroundedWheels++;
				}
			}
		}

		// Hysteresis: with the default 4, two touching wheels keep a grounded tank grounded but
		// don't ground an airborne one; NotGround colliders never count.
		if(!m_IsGrounded && m_NumberOfGroundedWheels >= m_TankDetails.m_MinNumberOfGroundedFeetForGrounded)
		{
			m_IsGrounded = true;
		}
		else if(m_IsGrounded && m_NumberOfGroundedWheels == 0)
		{
			m_IsGrounded = false;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(rigidbody.worldCenterOfMass + m_TankDetails.m_CenterOfMassVerticalOffset * transform.up, 0.1f);
	}
}
