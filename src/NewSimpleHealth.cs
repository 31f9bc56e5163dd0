/*
 * Tracks integer health for a character and sends hit, died and respawn GameEvents through
 * EventManager. Subclasses add behaviour through the DoStart, DoUpdate, DoStun, DoDie and
 * CanBeDamaged hooks. OnEnable refills health to m_MaxHealth. Start builds the three events around
 * one shared PlayerEventData object, so a subclass fills in player data once for all of them.
 * Damage starts the invulnerability window, and Update counts it down with
 * FrameTimeManager.FrameTime.
 */
using UnityEngine;

public class NewSimpleHealth : MonoBehaviour
{
    public GameObject m_PopParticlesPrefab;
    public AudioClip m_PopSound;
    /// <summary>
    /// Seconds of invulnerability after a successful hit. This class only counts it down, and
    /// subclasses check it in CanBeDamaged.
    /// </summary>
    public float m_InvulnerableTime;
    
    protected int m_Health;
    protected float m_InvulnerableTimer;
    protected float m_StunDirection;

    protected LevelProgressionManager m_LevelProgressionManager;
    protected Renderer[] m_Renderers;
    protected EventManager m_EventManager;
    protected PlayerEventData m_PlayerEventData;
    protected GameEvent m_DiedEvent;
    protected GameEvent m_HitEvent;
    protected GameEvent m_RespawnEvent;
    protected CustomAudioSource m_AudioSource;
    protected Projector[] m_Projectors;

    public int m_MaxHealth = 3;
    public float m_StunTime = 1f;
    public float m_DieDelay = 1f;

    public int Health
    {
        get
        {
            return m_Health;
        }
    }

    public int MaxHealth
    {
        get
        {
            return m_MaxHealth;
        }
    }

    public float HealthAsPercentage
    {
        get
        {
            // Float division, so 2 of 3 gives 0.667. A max of 0 gives NaN or infinity rather than
            // an exception.
            return (float)m_Health / (float)m_MaxHealth;
        }
    }

    public bool DeathParticlesEnabled
    {
        get;
        set;
    }

    public void ResetHealth()
    {
        m_Health = m_MaxHealth;
    }

    //////////////////////////////////////////////////////////////////////////
    /// Mono methods

    void OnEnable()
    {
        // Refills health each time the component is enabled. A subclass's DoStart can overwrite
        // this with its own max.
        ResetHealth();
    }

    void Start()
    {
        m_EventManager = EventManager.Instance;

        m_PlayerEventData = new PlayerEventData();

        m_DiedEvent = new GameEvent();
        m_DiedEvent.m_Type = GameEventType.e_PlayerDied;
        m_DiedEvent.m_Data = m_PlayerEventData;

        m_HitEvent = new GameEvent();
        m_HitEvent.m_Type = GameEventType.e_PlayerHit;
        m_HitEvent.m_Data = m_PlayerEventData;

        m_RespawnEvent = new GameEvent();
        m_RespawnEvent.m_Type = GameEventType.e_PlayerRespawn;
        m_RespawnEvent.m_Data = m_PlayerEventData;

        m_LevelProgressionManager = FindObjectOfType(typeof(LevelProgressionManager)) as LevelProgressionManager;

        m_AudioSource = GetComponent<CustomAudioSource>();
        m_Projectors = GetComponentsInChildren<Projector>();
        m_Renderers = GetComponentsInChildren<Renderer>();

        DoStart();
    }

    protected virtual void DoStart()
    {

    }

    void Update()
    {
        // Update the timer
        if (m_InvulnerableTimer > 0f)
        {
            m_InvulnerableTimer -= FrameTimeManager.FrameTime;
        }

        DoUpdate();
    }

    protected virtual void DoUpdate()
    {

    }

    //////////////////////////////////////////////////////////////////////////
    /// Health methods

    public void Die()
    {
        // Only a living character dies here, so repeated calls run DoDie once. ForceDie runs it
        // even at zero health.
        if (m_Health > 0)
        {
            m_Health = 0;

            DoDie();
        }
    }

    public void ForceDie()
    {
        m_Health = 0;

        DoDie();
    }

    protected virtual void DoStun(bool isBurning)
    {

    }

    protected virtual void DoDie()
    {

    }

    public bool Damage(int amount, float direction)
    {
        return Damage(amount, direction, false, false);
    }

    /// <summary>
    /// Returns whether the hit landed. The hit event is sent before health changes. The sign of
    /// amount is ignored, so -2 also removes 2. For example, health 3 with amount 5 gives -2, which
    /// is clamped to 0 and leads to DoDie. The invulnerable timer is set in both the death and the
    /// stun branch.
    /// </summary>
    public bool Damage(int amount, float direction, bool falling, bool isBurning)
    {
        if (m_Health > 0 && CanBeDamaged())
        {
            m_StunDirection = direction;

            m_EventManager.SendEvent(m_HitEvent);

            float previousHealthOffset = HealthAsPercentage;

            m_Health -= Mathf.Abs(amount);

            if (m_Health <= 0)
            {
                m_Health = 0;
            }

            // Test the health state
            if (m_Health <= 0)
            {
                DoDie();
            }
            else
            {
                DoStun(isBurning);
            }

            m_InvulnerableTimer = m_InvulnerableTime;

            return true;
        }

        return false;
    }

    protected virtual bool CanBeDamaged()
    {
        return true;
    }

    /// <summary>
    /// The uint is cast to int and the result is capped at max. For example, max 3, health 2 and a
    /// heal of 5 gives 7, capped to 3.
    /// </summary>
    public void Heal(uint amount)
    {
        float previousHealthOffset = HealthAsPercentage;

        m_Health += (int)amount;

        // Don't allow the player to exceed their maximum health
        if (m_Health > m_MaxHealth)
        {
            m_Health = m_MaxHealth;
        }
    }
}
