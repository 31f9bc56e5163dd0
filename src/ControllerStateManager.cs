/*
 * Drives one character's movement and state each frame. Update first lets UpdateMovement switch to
 * another BaseMovement component, then commits the state requested since the last commit, resets
 * every movement's checks, runs the active movement, and counts down the shared timers that
 * movements read and set through the public properties. Movements request states through the State
 * setter; a request is only stored until SendStateEvent copies it to State and notifies the
 * listeners added with RegisterStateEventListener. Objects tagged Player also react to respawn and
 * item-collection game events.
 */
using UnityEngine;

public class ControllerStateManager : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the newly committed state first and the state it replaced second.
    /// </summary>
    public delegate void CharacterStateEvent(CharacterState state, CharacterState previousState);

    private BaseMovement m_CurrentMovement;
    private BaseMovement[] m_Movements;
    private BaseMovement m_DefaultMovement;
    /// <summary>
    /// m_State and m_PreviousState change only inside SendStateEvent; m_PotentialState holds the
    /// request waiting to be committed and goes back to NONE after every commit attempt.
    /// </summary>
    private CharacterState m_State = CharacterState.NONE;
    private CharacterState m_PreviousState = CharacterState.NONE;
    private CharacterState m_PotentialState = CharacterState.NONE;

    private RaycastCharacterInput m_Input;
    private NewRaycastCharacterController m_Controller;

    /// <summary>
    /// While true, the State setter ignores requests, so a state passed to ForceSetCharacterState
    /// cannot be replaced before the next SendStateEvent clears the flag.
    /// </summary>
    private bool m_CharacterStateForced = false;
    private bool m_ForceStateEvent = false;
    /// <summary>
    /// Counts down in Update and limits how often the collect-item sound can play.
    /// </summary>
    private float m_ItemCollectionTimer = 0;
    /// <summary>
    /// Value of IsPushed on the previous frame, used to spot the frame a push starts.
    /// </summary>
    private bool m_PreviousPushed = false;

    private string m_VehicleAnimationName = string.Empty;

    private CustomAudioSource m_AudioSource;
    private StunMovement m_StunMovement;
    private ParticlesSoundsManager m_ParticlesSoundsManager;
    private HitBox m_HitBox;
    private CharacterStateEvent m_CharacterStateEvent;
    public bool IsPushed { get; set; }

    public bool AllowedToSleep
    {
        get;
        set;
    }

    public bool Mounted
    {
        get;
		set;
    }

	public bool WallCollision
	{
		get;
		set;
	}

    public Vector3 PushedAwayDirection
    {
        get;
        set;
    }

    public bool ForceStateEvent
    {
        get { return m_ForceStateEvent; }
        set { m_ForceStateEvent = value; }
    }

    /// <summary>
    /// The getter returns the committed state, not a pending request. The setter keeps a request
    /// only if its enum value is greater than the pending one, so among several requests in one
    /// frame the greatest wins whatever order they arrive in.
    /// </summary>
    public CharacterState State
    {
        get { return m_State; }
		set 
        {  
            if (!m_CharacterStateForced && value > m_PotentialState)
            {
                m_PotentialState = value;
            }
        }
    }

    public CharacterState PreviousState
    {
        get { return m_PreviousState; }
    }

    public float ClimbBlockTimer
    {
        get;
        set;
    }

    public bool JumpFromClimbable
    {
        get;
        set;
    }

    public float HorizontalClimbableJumpSpeed
    {
        get;
        set;
    }

    public float VerticalClimbableJumpSpeedFactor
    {
        get;
        set;
    }

    public bool IsClimbing
	{
		get;
		set;
	}

    public float JumpTimer
    {
        get;
        set;
    }

    public bool AlreadyUsedBalloon
    {
        get;
        set;
    }

    public bool BalloonTransitionX
    {
        get;
        set;
    }

    public bool BalloonTransitionY
    {
        get;
        set;
    }

    public FlyingBalloonState BalloonState
    {
        get;
        set;
    }

    public float BalloonCooldownTimer
    {
        get;
        set;
    }

    public bool IsInvincible
    {
        get;
        set;
    }

    public bool IsLedgeHanging
    {
        get;
        set;
    }

	public bool HasFoundLedge
	{
		get;
		set;
	}

    public bool IsFlyingBalloon
    {
        get;
        set;
    }

    public float StunTimer
    {
        get;
        set;
    }

    public bool IsStunned
    {
        // StunTimer is lowered every frame with no floor and can go below zero; any value of zero
        // or less means not stunned.
        get { return StunTimer > 0; }
    }

    public float StunDirection
    {
        get;
        set;
    }

    public float WallSlideDismountTimer
    {
        get;
        set;
    }

    public bool WallJumping
    {
        get;
        set;
    }

    public float WallJumpOppositeTimer
    {
        get;
        set;
    }

    /// <summary>
    /// Set only through FallThrough; Update counts it down and includes pass-through colliders
    /// again when it runs out.
    /// </summary>
    public float FallThroughTimer
    {
        get;
        protected set;
    }

    public bool MustDance
    {
        get;
        set;
    }

    public bool StartWinAnimation
    {
        get;
        set;
    }

    public bool OnSlidingPlatform
    {
        get;
        set;
    }

	public bool OnSlipperyPlatform
	{
		get;
		set;
	}

    public bool OnBouncingPlatform
    {
        get;
		set;
    }

    public bool JumpingFromSlipperyPlatform
    {
        get;
		set;
    }

    public bool IsInsideVehicleTrigger
    {
        get;
        set;
    }

    public string VehicleAnimationName
    {
        get
        {
            return m_VehicleAnimationName;
        }

        // A new name raises the state event with the current and previous states unchanged, so
        // listeners can react to the new vehicle animation without a state change.
        set
        {
            if(!m_VehicleAnimationName.Equals(value))
            {
                m_VehicleAnimationName = value;
                if(m_CharacterStateEvent != null)
                {
                    m_CharacterStateEvent(m_State, m_PreviousState);
                }
            }
        }
    }

    public bool IsBouncing
    {
        get;
        set;
    }

    public float PlayerBounceVelocity
    {
        get;
        set;
    }

    public bool IsBurning
    {
        get;
        set;
    }

    public bool BurningStun
    {
        get;
        set;
    }

	/// <summary>
	/// Every movement is disabled here, so none is active until the first Update picks one in
	/// UpdateMovement.
	/// </summary>
	void Start () 
    {
	    m_Input = GetComponent<RaycastCharacterInput>();
        m_Controller = GetComponent<NewRaycastCharacterController>();
        m_Movements = GetComponents<BaseMovement>();
        m_DefaultMovement = GetComponent<AirMovement>();
        m_StunMovement = GetComponent<StunMovement>();
        m_HitBox = GetComponentInChildren<HitBox>();

        m_AudioSource = GetComponent<CustomAudioSource>();

        VerticalClimbableJumpSpeedFactor = 1;

        DisableMovements();

        AllowedToSleep = true;

        m_ParticlesSoundsManager = GetComponent<ParticlesSoundsManager>();

        // Only objects tagged Player listen for respawn and item-collection events.
        if (gameObject.CompareTag("Player"))
        {
            EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, new EventManager.GameEventDelegate(ReceiveRespawnEvent));
			EventManager.Instance.RegisterListener(GameEventType.e_ItemCollectionComplete, new EventManager.GameEventDelegate(ReceiveCollectionCompleteEvent));
		}
	}

    void Update() 
    {
        // The state is committed before the active movement runs, so a state requested during this
        // frame's movement update is committed on the next frame.
        UpdateMovement();
        SendStateEvent();

        foreach (BaseMovement m in m_Movements)
        {
            m.ResetChecks();
        }

        if (m_CurrentMovement != null)
        {
            m_CurrentMovement.UpdateMovement();
        }

        // While ClimbBlockTimer is above zero climbables are left out of collision; set it to 0.5
        // and they come back once 0.5 of RealFrameTime has passed.
        ClimbBlockTimer -= m_Controller.RealFrameTime;
        if (ClimbBlockTimer <= 0)
        {
            m_Controller.IncludeClimbables = true;
        }
        else
        {
            m_Controller.IncludeClimbables = false;
        }

        BalloonCooldownTimer -= m_Controller.RealFrameTime;

        StunTimer -= m_Controller.RealFrameTime;

        WallSlideDismountTimer -= m_Controller.RealFrameTime;

        if (WallJumpOppositeTimer > 0)
        {
            // WallJumping is cleared on the frame this timer crosses zero; after that the timer
            // stays where it ended until set again.
            WallJumpOppositeTimer -= m_Controller.RealFrameTime;
            if (WallJumpOppositeTimer <= 0)
            {
                WallJumping = false;
            }
        }

        if (FallThroughTimer > 0)
        {
            FallThroughTimer -= m_Controller.RealFrameTime;
            if (FallThroughTimer <= 0)
            {
                m_Controller.IncludePassThrough = true;
            }
        }

        // With pass-through colliders excluded, they are included again early once the first feet
        // collider stops touching the pass-through layer, without waiting for FallThroughTimer.
        if (!m_Controller.IncludePassThrough && !m_Controller.SidePassThrough)
        {
            if (!m_Controller.m_FeetColliders[0].IsColliding(m_Controller.m_PassThroughLayer > 0 ? m_Controller.PassThroughLayerMask : 0, m_Controller.m_GroundedLookAhead))
            {
                FallThroughTimer = 0;
                m_Controller.IncludePassThrough = true;
            }
        }

        if (IsPushed)
        {
            State = CharacterState.PUSHED_AWAY;
            // The stun sound plays only on the frame the push begins, found by comparing with
            // m_PreviousPushed.
            if(!m_PreviousPushed)
            {
                m_AudioSource.PlayOneShot(m_StunMovement.m_Stun.m_StunSound);

                // State still reads the committed state here; the PUSHED_AWAY request just made is
                // not visible until the next commit.
                if(IsLedgeHanging && State == CharacterState.LEDGE_CLIMBING)
                {
                    transform.position = m_HitBox.transform.position;
                }
            }
        }
        else if(m_State != CharacterState.IN_VEHICLE)
        {
            // When not pushed and not in a vehicle, the character's z is held at 0.
            Vector3 p = m_Controller.CachedTransform.position;
            p.z = 0;
            m_Controller.CachedTransform.position = p;
        }

        m_PreviousPushed = IsPushed;

        if(m_ItemCollectionTimer > 0)
        {
            m_ItemCollectionTimer -= m_Controller.RealFrameTime;
        }
	}

    private void UpdateMovement()
    {
        // A new movement is looked for only when there is none or the current one allows exit.
        // Each other movement that can enter replaces the candidate, so the last one in
        // GetComponents order wins; if none can enter, the current one stays.
        if (m_CurrentMovement == null || m_CurrentMovement.CanExitMovement())
        {
            BaseMovement nextMovement = m_CurrentMovement;
            foreach (BaseMovement m in m_Movements)
            {
                if (m != m_CurrentMovement && m.CanEnterMovement()) 
                {
                    nextMovement = m;
                }
            }

            EnableMovement(nextMovement);
        }
    }

    /// <summary>
    /// Commits the pending state when it differs from the current one and is not NONE, or whenever
    /// ForceStateEvent is set, in which case listeners get the event even if the state is
    /// unchanged.
    /// </summary>
    public void SendStateEvent()
    {
        m_CharacterStateForced = false;
        if(m_ForceStateEvent || (m_PotentialState != m_State && m_PotentialState != CharacterState.NONE))
        {
            m_PreviousState = m_State;
            m_State = m_PotentialState;
            if(m_CharacterStateEvent != null)
            {
                m_CharacterStateEvent(m_State, m_PreviousState);
            }

            m_ForceStateEvent = false;
        }

        m_PotentialState = CharacterState.NONE;
    }

    private void EnableMovement(BaseMovement movement)
    {
        // The old movement is disabled before the new one is enabled, and nothing happens when the
        // same movement is passed again.
        if (m_CurrentMovement == null || movement != m_CurrentMovement)
        {
            if (m_CurrentMovement != null)
            {
                m_CurrentMovement.enabled = false;
                m_CurrentMovement.Disable();
            }

            movement.enabled = true;
            m_CurrentMovement = movement;
            m_CurrentMovement.Enable();
        }
    }

    private void DisableMovements()
    {
        foreach (BaseMovement m in m_Movements)
        {
            m.enabled = false;
            m.Disable();
        }
    }

    /// <summary>
    /// Bypasses the greatest-value rule of the State setter and locks out other requests until the
    /// next commit.
    /// </summary>
    public void ForceSetCharacterState(CharacterState state)
    {
        m_PotentialState = state;
        m_CharacterStateForced = true;
    }

    public void RegisterStateEventListener(CharacterStateEvent listener)
    {
        m_CharacterStateEvent += listener;
    }

    public void RemoveStateEventListener(CharacterStateEvent listener)
    {
        m_CharacterStateEvent -= listener;
    }

	public void Stun(float stunTime, float direction)
    {
        StunTimer = stunTime;
        StunDirection = direction;
        IsBouncing = false;
    }

    /// <summary>
    /// Keeps the stun direction equal to the controller's current facing.
    /// </summary>
    public void Stun(float stunTime)
    {
        Stun(stunTime, m_Controller.CurrentDirection);
    }

    /// <summary>
    /// Excludes pass-through colliders and forces the controller off the ground for the given time;
    /// Update undoes this when the timer ends or the feet leave the pass-through layer.
    /// </summary>
    public void FallThrough(float time)
    {
        FallThroughTimer = time;
        m_Controller.IncludePassThrough = false;
        m_Controller.ForceUngrounded = true;
    }

    private void ReceiveRespawnEvent(GameEventData data)
    {
        // Clears push and stun, then switches straight to AirMovement without asking it
        // CanEnterMovement.
        IsPushed = false;
        StunTimer = 0;
        EnableMovement(m_DefaultMovement);
    }

    private void ReceiveCollectionCompleteEvent(GameEventData data)
    {
        // Plays the collect sound only if the previous one's cooldown has ended, then restarts the
        // cooldown, so collections close together produce a single sound.
        if(m_ItemCollectionTimer <= 0) 
        {
            m_ItemCollectionTimer = m_ParticlesSoundsManager.m_ParticlesSounds.m_TimeBetweenCollectItemSounds;
            m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.m_CollectItemSound);
        }
    }
}
