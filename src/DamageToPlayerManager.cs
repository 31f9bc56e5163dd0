using UnityEngine;

/// <summary>
/// Hurts the player on contact with this object. PlayerCollisionManager re-arms it before each
/// contact, lets the collision listeners run (a listener whose effect on the player worked, e.g. a
/// jump on the enemy's head, sets DamagePlayer to false), then asks it to do the damage.
/// </summary>
public class DamageToPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Damage dealt per contact. Taken from a DamageAmount on this object when there is one.
    /// </summary>
    private int m_DamageAmount = 1;

    /// <summary>
    /// Whether the current contact still hurts the player. False cancels it until the next
    /// ResetDamagePlayer.
    /// </summary>
    public bool DamagePlayer { get; set; }

    private void Start()
    {
        // The same amount the older controller reads from this object's colliders.
        DamageAmount damageAmount = GetComponent<DamageAmount>();
        if (damageAmount != null)
        {
            m_DamageAmount = damageAmount.m_DamageAmount;
        }
    }

    /// <summary>
    /// Re-arms the damage before a contact is handled.
    /// </summary>
    public void ResetDamagePlayer()
    {
        DamagePlayer = true;
    }

    /// <summary>
    /// Hurts the player unless the contact was cancelled. The player's health decides whether it
    /// can be hurt right now (invulnerable, invincible...).
    /// </summary>
    public void DoDamagePlayer(HitBox playerHitBox)
    {
        if (DamagePlayer)
        {
            // The sign of the x difference gives the knockback direction: +1 when this object is
            // to the player's right, so the player is pushed away from it.
            playerHitBox.Damage(m_DamageAmount, Mathf.Sign(transform.position.x - playerHitBox.transform.position.x));
        }
    }
}
