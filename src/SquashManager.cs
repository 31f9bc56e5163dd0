/*
 * Squashes a character when CollisionManager raises SquashDeath. A squash deals one point of
 * damage, stops movement, stuns the character for m_SquashedTime and plays the squash effect. When
 * the timer runs out, the squash is undone and downward impulses apply again. SquashDeath is
 * cleared at the end of every Update, so only a flag raised since the previous frame triggers a
 * squash. While the squash lasts, head hits make the controller pass through.
 */
using UnityEngine;

public class SquashManager : MonoBehaviour
{
    public float m_SquashedTime = 1f;
    public AudioClip m_SquashSound;
    public AudioClip m_UnSquashSound;

    float m_Timer;

    NewSimpleHealth m_Health;
    EnemyHealth m_EnemyHealth;
    CollisionManager m_CollisionManager;
    ControllerStateManager m_StateManager;
    SquashPlayer m_SquashPlayer;
    NewRaycastCharacterController m_Controller;
    CustomAudioSource m_AudioSource;

    void Start()
    {
        // A NewSimpleHealth is used if present. Otherwise the component falls back to EnemyHealth.
        m_Health = GetComponent<NewSimpleHealth>();

        // Not on a new simple health, must be enemy and old health
        if (m_Health == null)
        {
            m_EnemyHealth = GetComponent<EnemyHealth>();
        }

        m_CollisionManager = GetComponent<CollisionManager>();
        m_SquashPlayer = GetComponentInChildren<SquashPlayer>();
        m_StateManager = GetComponent<ControllerStateManager>();
        m_Controller = GetComponent<NewRaycastCharacterController>();
        m_AudioSource = GetComponent<CustomAudioSource>();

        m_Controller.RegisterCollisionListener(CollisionUpdatedEvent, false);
    }

    void Update()
    {
        if (m_Timer > 0f)
        {
            m_Timer -= FrameTimeManager.FrameTime;

            if (m_Timer < 0f)
            {
                if (m_EnemyHealth != null)
                {
                    // A character with EnemyHealth is damaged when the squash ends, not when it
                    // starts.
                    m_EnemyHealth.Damage(null);
                }

                if (m_SquashPlayer != null)
                {
                    m_SquashPlayer.StopSquash();

                    if (m_AudioSource != null)
                    {
                        m_AudioSource.PlayOneShot(m_UnSquashSound);
                    }
                }

                m_Controller.IgnoreDownwardImpulse = false;
            }
        }
        else if (m_Health != null && m_Health.Health != 0 && m_CollisionManager.SquashDeath)
        {
            StartSquash();
        }

        m_CollisionManager.SquashDeath = false;
    }

    public void StartSquash()
    {
        // The guard stops a squash from restarting or extending while one is already running.
        if (m_Timer <= 0f)
        {
            if (m_Health != null)
            {
                m_Health.Damage(1, 0f);
            }

            m_Controller.StopMovement();
            m_Controller.IgnoreDownwardImpulse = true;
            m_StateManager.Stun(m_SquashedTime);
            m_Timer = m_SquashedTime;

            if (m_SquashPlayer != null)
            {
                m_SquashPlayer.StartSquash();
            }

            if (m_AudioSource != null)
            {
                m_AudioSource.PlayOneShot(m_SquashSound);
            }
        }
    }

    /// <summary>
    /// Registered with the controller in Start and called after collisions update.
    /// </summary>
    void CollisionUpdatedEvent()
    {
        if (m_Controller.HasHitHead && m_Timer > 0f)
        {
            m_Controller.PassThroughHead = true;
        }
    }
}
