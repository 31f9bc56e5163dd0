/*
 * Counts down an enemy's hit points and notifies listeners when it is damaged, killed or
 * respawned. Damage is ignored once the enemy is killed, or while the invulnerability timer ticked
 * down in Update is running, and each accepted hit restarts that timer. OnEnable calls Respawn, so
 * re-enabling the object restores full health and fires the respawn listeners.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour 
{
    public int m_MaxHealth = 1;
    public float m_InvulnerableTime = 0.5f;
    private int m_CurrentHealth;
    private float m_InvulnerableTimer;
    private bool m_HasBeenKilled = false;
    
    public delegate void EnemyHealthEvent();
    /// <summary>
    /// These are multicast delegates: each Register call appends a listener, and a listener
    /// registered twice runs twice.
    /// </summary>
    private EnemyHealthEvent m_EnemyDamaged;
    private EnemyHealthEvent m_EnemyKilled;
    private EnemyHealthEvent m_EnemyRespawned;

    private void OnEnable()
    {
        Respawn();
    }

    private void Update()
    {
        if (m_InvulnerableTimer > 0) 
        {
            m_InvulnerableTimer -= FrameTimeManager.FrameTime;
        }
    }

    public void RegisterEnemyDamagedEvent(EnemyHealthEvent listener)
    {
        m_EnemyDamaged += listener;
    }

    public void RegisterEnemyKilledEvent(EnemyHealthEvent listener)
    {
        m_EnemyKilled += listener;
    }
    
    public void RegisterEnemyRespawnedEvent(EnemyHealthEvent listener)
    {
        m_EnemyRespawned += listener;
    }

    [ContextMenu("Damage")]
    public void Damage(PlayerCollisionManager playerCollisionManager)
    {
        bool interactionWasSuccessful = true;
        // Example with m_MaxHealth 2: the first hit leaves 1 and fires m_EnemyDamaged. A second
        // hit inside m_InvulnerableTime does nothing. A later hit drops health to 0 and fires only
        // m_EnemyKilled.
        if (m_HasBeenKilled == false && m_InvulnerableTimer <= 0)
        {
            m_CurrentHealth--;

            if (m_CurrentHealth <= 0)
            {
                m_HasBeenKilled = true;

                if (m_EnemyKilled != null)
                {
                    m_EnemyKilled ();
                }
            }
            else if (m_EnemyDamaged != null)
            {
                m_EnemyDamaged();
            }

            if (playerCollisionManager != null)
            {
                // The value is OR-ed in, so a success already set during the same collision is not
                // cleared. PlayerCollisionManager reads this flag to start its ignore window.
                playerCollisionManager.InteractionWasSuccessful |= interactionWasSuccessful;
            }

            StartInvulnerable();
        }
    }

    /// <summary>
    /// Editor context-menu action that marks the enemy dead and fires m_EnemyKilled without
    /// touching health or invulnerability.
    /// </summary>
    [ContextMenu("Kill")]
    private void Kill()
    {
        m_HasBeenKilled = true;

        if (m_EnemyKilled != null)
        {
            m_EnemyKilled ();
        }
    }

    /// <summary>
    /// Health and the killed flag are reset before notifying, so respawn listeners see a live
    /// enemy.
    /// </summary>
    public void Respawn()
    {
        m_CurrentHealth = m_MaxHealth;
        m_HasBeenKilled = false;

        if (m_EnemyRespawned != null)
        {
            m_EnemyRespawned ();
        }

        m_InvulnerableTimer = 0;
    }

    public void StartInvulnerable()
    {
        m_InvulnerableTimer = m_InvulnerableTime;
    }
}
