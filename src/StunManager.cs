using UnityEngine;

/// <summary>
/// Stuns the player when the player collides with an object that has PlayerCollisionManager attached to it.
/// </summary>
public class StunManager : PlayerCollisionEffectManager
{
    /// <summary>
    /// The argument is the stun length in seconds. The abort event passes 0.
    /// </summary>
    public delegate void StunEvent(float stunTime);            // Signature for a function that handles a stun event.

    public float m_StunTime;		        // The length of time the player should be stunned for.
    public float m_MiniStunTime;		    // The length of time the player should be partly stunned for if it hasn't reached the number of hits to stun.
    
    private StunEvent m_StartStunListeners;                    // Stun event that will be called when a stun has begun. Mainly for vehicles.
    private StunEvent m_MiniStunListeners;                     // Stun event that will be called when only a mini stun has begun. Mainly for vehicles.
    private StunEvent m_AbortStunListeners;                    // Stun event that cancels the stun. Mainly for vehicles.

    // Register a listener to an StunManager's stun event.
    public void RegisterStunEvent(StunEvent listener)
    {
        m_StartStunListeners += listener;
    }

    // Register a listener to an StunManager's mini stun event.
    public void RegisterMiniStunEvent(StunEvent listener)
    {
        m_MiniStunListeners += listener;
    }

    // Register a listener to an StunManager's abort stun event.
    public void RegisterAbortStunEvent(StunEvent listener)
    {
        m_AbortStunListeners += listener;
    }

    // Register this manager to the enemy health's damaged event to stun when the enemy is damaged.
    protected override void DoStart()
    {
        EnemyHealth enemyHealth = GetComponent<EnemyHealth>();
        if (enemyHealth == null)
        {
            enemyHealth = GetComponentInParent<EnemyHealth>();
        }
        if (enemyHealth != null)
        {
            // A damaged enemy stuns at full length regardless of the hit counter.
            enemyHealth.RegisterEnemyDamagedEvent(EnemyDamagedEvent);
        }
    }

    // Stun the player, or start the vehicle stun event.
    protected override void DoPlayerCollisionEffective(HitBox playerHitBox)
    {
        DoStun();

        if (m_StartStunListeners != null)
        {
            m_StartStunListeners(m_StunTime);
        }
    }

    // Mini stun the player, or start the vehicle mini stun event.
    protected override void DoPlayerCollisionPartlyEffective(HitBox playerHitBox)
    {
        // The player state manager takes priority. The vehicle is only stunned when no player
        // state manager was found.
        if (m_PlayerStateManager != null)
        {
            m_PlayerStateManager.Stun(m_MiniStunTime);
        }

        else if (m_VehicleStateManager != null)
        {

            // The second argument is always 0 on this path.
            m_VehicleStateManager.Stun(m_MiniStunTime, 0);
        }

        if (m_MiniStunListeners != null)
        {
            // Listeners fire even when neither state manager was found.
            m_MiniStunListeners(m_MiniStunTime);
        }
    }

    // Do nothing if collision not effective.
    protected override void DoPlayerCollisionIneffective(HitBox playerHitBox)
    {

    }

    // After enemy damaged event, stun the player.
    private void EnemyDamagedEvent()
    {
        DoStun();
    }

    // Stun the player
    private void DoStun()
    {
        if (m_PlayerStateManager != null)
        {
            m_PlayerStateManager.Stun(m_StunTime);
        }

        else if (m_VehicleStateManager != null)
        {
            m_VehicleStateManager.Stun(m_StunTime, 0);
        }
    }

    // If the player no longer needs to be damaged/stunned, abort the stun.
    public void AbortStun()
    {
        if (m_AbortStunListeners != null)
        {
            // Listeners get 0 as the stun time.
            m_AbortStunListeners(0);
        }
        // Clears pending partial hits, so the next stun needs the full hit count again.
        m_NumberOfHits = 0;
    }
}
