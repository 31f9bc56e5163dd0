using UnityEngine;

/// <summary>
/// BaseMovement class is the root class other movement classes inherit from. It
/// provides the functionality of movement based on velocity, and checks for colliders
/// to determine whether or not a transition can be made.
/// </summary>

public class BaseMovement : MonoBehaviour {

    // accessors and mutators
    public ParticleEmitter smokeBig {
        get {
            // Null when there is no particles manager; otherwise the invincible variant while
            // invincible.
            return (m_ParticlesSoundsManager != null) ? ((m_StateManager.IsInvincible == true) ? m_ParticlesSoundsManager.m_ParticlesSounds.m_InvincibleSmokeBig : m_ParticlesSoundsManager.m_ParticlesSounds.m_SmokeBig) : null;
        }
    }
    // private attributes
    protected NewRaycastCharacterController m_Controller;
    protected RaycastCharacterInput m_Input;
    protected Transform m_Transform;
    protected ControllerStateManager m_StateManager;
    protected Vector2 m_Velocity; // current velocity at this movement
    protected Vector2 m_PreviousVelocity; // velocity from last movement
    protected int m_Direction; // current direction
    protected ColliderObjectsManager m_ColliderObjectsManager;
    protected CollisionManager m_CollisionManager;
    protected string m_Tag;
    
    protected GameEvent m_SkillEvent;
    protected PlayerSkillEventData m_PlayerSkillEventData;

    protected EventManager m_GameEventManager;

    private bool m_InitDone = false;
    private bool m_CheckedBeforeEnabling = false;
    private bool m_CheckedBeforeDisabling = false;

    protected CustomAudioSource m_AudioSource;

    private bool m_SendEvents;
    
    protected ParticlesSoundsManager m_ParticlesSoundsManager;

    private bool m_FirstUpdate = true;
    
    protected ObjectPool m_ObjectPool;

    /// <summary>
    /// Init all the values of the controller.
    /// </summary>
    void Awake() {
        // set controller
        m_Controller = GetComponent<NewRaycastCharacterController>();
        // Collision callbacks go through UpdatedCollisionEvent, which ignores them while this
        // component is disabled.
        m_Controller.RegisterCollisionListener(UpdatedCollisionEvent, false);
        // set input
        m_Input = GetComponent<RaycastCharacterInput>();
        // set transform
        m_Transform = GetComponent<Transform>();
        // set states
        m_StateManager = GetComponent<ControllerStateManager>();
        // set collider objects manager
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
        // set collision manager
        m_CollisionManager = GetComponent<CollisionManager>();
        // set tag
        m_Tag = tag;
        
        // get game event manager
        m_SkillEvent = new GameEvent();
        m_PlayerSkillEventData = new PlayerSkillEventData();
        m_PlayerSkillEventData.m_Player = m_Controller;
        m_SkillEvent.m_Data = m_PlayerSkillEventData;
        m_SkillEvent.m_Type = GameEventType.e_Count;
        
        m_GameEventManager = EventManager.Instance;
        
        m_AudioSource = GetComponent<CustomAudioSource>();
        
        m_ParticlesSoundsManager = GetComponent<ParticlesSoundsManager>();
        
        m_ObjectPool = ObjectPool.Instance;
        
        // Only the object tagged Player sends game events.
        m_SendEvents = CompareTag("Player");

        // Runs before m_InitDone is set, so subclasses may finish setup here before Enable or
        // Disable can do anything.
        DoStart();

        m_InitDone = true;
    }
    
    /// <summary>
    /// Overloadable start functionality.
    /// </summary>
    protected virtual void DoStart() {}

    /// <summary>
    /// Update the controller when in the movement, which will apply the jump, collisions - and carry
    /// out their associated state overrides - and then use the velocity to apply movement to the controller.
    /// </summary>
    public void UpdateMovement() {
        // Fetched again once when the pool did not exist yet during Awake.
        if (m_FirstUpdate == true && m_ObjectPool == null) {
            m_FirstUpdate = false;
            m_ObjectPool = ObjectPool.Instance;
        }
        
        if (m_ColliderObjectsManager == null) {
            m_ColliderObjectsManager = ColliderObjectsManager.Instance;
        }
        
        // set velocity from controller
        m_Velocity = m_Controller.Velocity;

        // update any inputs or state transition overrides
        DoUpdate();

        // set direction from controller
        m_Direction = m_Controller.CurrentDirection;
        // update direction of this frame with base and any overrides
        DoUpdateDirection();

        // update the controller's direction
        m_Controller.CurrentDirection = m_Direction;

        // calculate horizontal (x axis) velocity
        CalculateHorizontalVelocity();
        // calculate vertical (y axis) velocity
        CalculateVerticalVelocity();

        // apply velocity
        m_Controller.Move(m_Velocity);
        
        // Stores the controller velocity after Move rather than the requested one.
        m_PreviousVelocity = m_Controller.Velocity;
    }

    /// <summary>
    /// Overrideable functionality for updating state.
    /// </summary>
    protected virtual void DoUpdate() {}

    /// <summary>
    /// Overrideable functionality for updating the direction.
    /// </summary>
    protected virtual void DoUpdateDirection() {}

    /// <summary>
    /// Overrideable functionality for updating x axis.
    /// </summary>
    protected virtual void CalculateHorizontalVelocity() {}

    /// <summary>
    /// Overrideable functionality for updating y axis.
    /// </summary>
    protected virtual void CalculateVerticalVelocity() {}

    public void Enable() {
        // Entering only happens after CanEnterMovement was asked in the same transition; the flag
        // is cleared either way so a stale check cannot enable later.
        if (m_InitDone && m_CheckedBeforeEnabling) {
            OnEnterMovement();

            // e_Count marks that no skill event has been set yet.
            if (m_SendEvents && m_SkillEvent.m_Type != GameEventType.e_Count) {
                // send skill event
                m_PlayerSkillEventData.m_IsSkillActivated = true;

                if (m_GameEventManager == null) {
                    m_GameEventManager = EventManager.Instance;
                }

                if (m_GameEventManager != null) {
                    m_GameEventManager.SendEvent(m_SkillEvent);
                }
            }
        }
        
        m_CheckedBeforeEnabling = false;
    }

    /// <summary>
    /// Generic implementation on entering a state. Overrideable for better functionality.
    /// </summary>
    protected virtual void OnEnterMovement() {}

    public void Disable() {
        // Same one-shot check as Enable, using the flag set by CanExitMovement.
        if (m_InitDone && m_CheckedBeforeDisabling) {
            OnExitMovement();

            if (m_SendEvents && m_SkillEvent.m_Type != GameEventType.e_Count) {
                // send skill event
                m_PlayerSkillEventData.m_IsSkillActivated = false;

                if (m_GameEventManager == null) {
                    m_GameEventManager = EventManager.Instance;
                }

                if (m_GameEventManager != null) {
                    m_GameEventManager.SendEvent(m_SkillEvent);
                }
            }
        }
        
        m_CheckedBeforeDisabling = false;
    }

    /// <summary>
    /// Generic implementation on exiting a state. Overrideable for better functionality.
    /// </summary>
    protected virtual void OnExitMovement() {}

    public bool CanEnterMovement() {
        // Calling this arms the next Enable call.
        m_CheckedBeforeEnabling = true;
        return DoCanEnterMovement();
    }
    
    /// <summary>
    /// Generic implementation on whether or not to initiate a transition. Overrideable for better functionality.
    /// </summary>
    /// <returns></returns>
    protected virtual bool DoCanEnterMovement() {
        return true;
    }

    public bool CanExitMovement() {
        m_CheckedBeforeDisabling = true;
        return DoCanExitMovement();
    }
    
    /// <summary>
    /// Generic implementation on whether or not to exit a transition. Overrideable for better functionality.
    /// </summary>
    /// <returns></returns>
    protected virtual bool DoCanExitMovement() {
        return true;
    }

    public void ResetChecks() {
        m_CheckedBeforeDisabling = false;
        m_CheckedBeforeEnabling = false;
    }

    private void UpdatedCollisionEvent() {
        if (enabled == true) {
            SideCollisionHandler();
            HeadCollisionHandler();
            FeetCollisionHandler();
        }
    }

    protected virtual void SideCollisionHandler() {}

    protected virtual void HeadCollisionHandler() {}

    protected virtual void FeetCollisionHandler() {}
    
    protected void SendEvent() {
        // send game event
        if (m_SendEvents == true && m_GameEventManager != null) {
            m_GameEventManager.SendEvent(m_SkillEvent);
        }
    }
}
