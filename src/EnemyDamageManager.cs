using UnityEngine;

/// <summary>
/// Damages the enemy when the player hits the object that has PlayerCollisionManager attached to
/// it in an affecting way (a jump on it, a headbutt, a slide kick or slope slide, the vehicle, an
/// explosion). The enemy's EnemyHealth takes the hit, and its DeathManager and StunManager react to
/// the damage; the base class spares the player the damage of that contact.
/// </summary>
public class EnemyDamageManager : PlayerCollisionEffectManager
{
    private EnemyHealth m_EnemyHealth;          // The health of this enemy.

    // Find the enemy's health on this object or its parents.
    protected override void DoStart()
    {
        m_EnemyHealth = GetComponent<EnemyHealth>();
        if (m_EnemyHealth == null)
        {
            m_EnemyHealth = GetComponentInParent<EnemyHealth>();
        }
    }

    // Damage the enemy; the health reports a successful interaction to the collision manager.
    protected override void DoPlayerCollisionEffective(HitBox playerHitBox)
    {
        if (m_EnemyHealth != null)
        {
            m_EnemyHealth.Damage(m_PlayerCollisionManager);
        }
    }
}
