using UnityEngine;

/// <summary>
/// Handles the effect on the player when the player collides with an object that has PlayerCollisionManager attached to it.
/// </summary>
public class PlayerCollisionEffectManager : MonoBehaviour
{
    public bool m_AffectedByJump = true;                    // Is the player affected when jumping on top of the object?
    public bool m_AffectedByHeadButt = true;                // Is the player affected when headbutting the object?
    public bool m_AffectedBySlideKick = true;               // Is the player affected when sliding into the object?
    public bool m_AffectedBySlopeSlide = true;              // Is the player affected when sliding down a slope into the object?
    public bool m_AffectedByVehicle = true;                 // Is the player affected when driving the tank into the object?
    public bool m_AffectedByExplosion = true;               // Is the player affected when hit by an explosion by the object?
    /// <summary>
    /// A value of 0 or 1 both make the first qualifying hit effective, since the count is checked
    /// with &gt;= after it is incremented.
    /// </summary>
    public int m_NumberOfHitsToAffect = 1;					// The player is only affected after this number of hits.
    public float m_AffectedTime;			                // Time for which the player is affected by the object.
    public float m_NotAffectedTime;		                    // Time for which the player is not affected by the object.
    protected int m_NumberOfHits;                           // The current number of hits to the player.
    private float m_Timer;                                  // Timer to count the affected and not affected times.
    /// <summary>
    /// Set only in Start, so changing m_AffectedTime or m_NotAffectedTime at runtime does not
    /// switch the timer on or off.
    /// </summary>
    private bool m_UseTimer;								// Whether to use the m_AffectedTime and m_NotaffectedTime timer.
    public bool m_StunDisablesEffect = true;                // Is the player not affected by this object if the player is stunned?
    private bool m_Affected = true;                         // Is the player affected by this object?

    protected DamageToPlayerManager m_DamageToPlayerManager;            // The DamageToPlayerManager component on the game object, if there is one.
    protected PlayerCollisionManager m_PlayerCollisionManager;			// The PlayerCollisionManager component on the game object.
    protected VehicleStateManager m_VehicleStateManager;                // VehicleStateManager component if this player takes effect if player falls onto vehicle.
    protected ControllerStateManager m_PlayerStateManager;              // ControllerStateManager component if this effect is only for player.

    public bool Affected                                    // Is the player affected by this object?
    {
        get { return m_Affected; }
        set { m_Affected = value; }
    }

    private void Start()
    {
        // Register listener to various collision events i.e. check if the player has fallen on the object's top
        m_PlayerCollisionManager = GetComponent<PlayerCollisionManager>();
        m_PlayerCollisionManager.RegisterPlayerAboveCollisionListener(PlayerAboveCollision);
        m_PlayerCollisionManager.RegisterPlayerBelowCollisionListener(PlayerBelowCollision);
        m_PlayerCollisionManager.RegisterPlayerSideCollisionListener(PlayerSideCollision);
        m_PlayerCollisionManager.RegisterPlayerVehicleCollisionListener(PlayerVehicleCollision);
        m_PlayerCollisionManager.RegisterExplosionCollisionListener(ExplosionCollision);

        // Set the use timer variable if player can be affected and not affected within set times.
        if (m_AffectedTime != 0 && m_NotAffectedTime != 0)
        {
            m_UseTimer = true;
            ResetTimer();
        }

        m_DamageToPlayerManager = GetComponent<DamageToPlayerManager>();

        // Find the state managers used to check whether the player or vehicle is stunned.
        m_PlayerStateManager = GetComponent<ControllerStateManager>();
        if (m_PlayerStateManager == null)
        {
            m_PlayerStateManager = GetComponentInParent<ControllerStateManager>();
        }
        m_VehicleStateManager = GetComponent<VehicleStateManager>();
        if (m_VehicleStateManager == null)
        {
            m_VehicleStateManager = GetComponentInParent<VehicleStateManager>();
        }

        DoStart();
    }

    // Do any extra start activities in derived classes.
    protected virtual void DoStart()
    {

    }

    private void Update()
    {
        if (m_UseTimer)
        {
            // The timer counts down by the frame time. Any overshoot below zero is dropped when it
            // resets, so each phase lasts at least its full time.
            m_Timer -= FrameTimeManager.FrameTime;
            if (m_Timer <= 0)
			{
				// Starts affected, so with 2 and 1 seconds the cycle is 2s affected, 1s not, and
				// repeats.
				m_Affected = !m_Affected;
	            ResetTimer();
			}
        }

        DoUpdate();
    }

    // Do extra updates in derived classes
    protected virtual void DoUpdate()
    {

    }

    // Set the timer to affected time or not affected time.
    private void ResetTimer()
    {
        if (m_Affected)
        {
            m_Timer = m_AffectedTime;
        }

        else
        {
            m_Timer = m_NotAffectedTime;
        }
    }

    // Player has fallen onto the object that has this script with their hit box.
    private void PlayerAboveCollision(HitBox playerHitBox)
    {
        // Check if the player is currently invincible, or is jumping or headbutting onto the object.
        ControllerStateManager stateManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<ControllerStateManager>();
        // Invincibility bypasses every other check, including m_Affected and stun. A jump only
        // counts while falling (Velocity.y < 0), and AIRBORNE_CROUCH counts only as a headbutt.
        if (stateManager.IsInvincible || (m_Affected && (!m_StunDisablesEffect
            || ((m_VehicleStateManager == null || !m_VehicleStateManager.Stunned)
            && (m_PlayerStateManager == null || !m_PlayerStateManager.IsStunned)))
            && ((m_AffectedByJump && stateManager.State != CharacterState.AIRBORNE_CROUCH &&
            ((NewRaycastCharacterController)playerHitBox.Hero).Velocity.y < 0f) ||
            (m_AffectedByHeadButt && stateManager.State == CharacterState.AIRBORNE_CROUCH))))
        {
             m_NumberOfHits += 1;
             if (m_NumberOfHits >= m_NumberOfHitsToAffect)
             {
                 // The player has hit this object, do the object specific things.
                 DoPlayerCollisionEffective(playerHitBox);
                 // The count resets only on an effective hit. Ineffective collisions leave partial
                 // hits pending.
                 m_NumberOfHits = 0;
             }
             else
             {
                 // Partial hits always pass null, so overrides must not rely on the hit box here.
                 DoPlayerCollisionPartlyEffective(null);
             }

             if (m_DamageToPlayerManager != null)
             {
                 // Set on every counted hit, effective or partial, and never set back to true
                 // here.
                 m_DamageToPlayerManager.DamagePlayer = false;
             }
        }

        // The player hasn't collided from above in an affecting way, or the effect is disabled.
        else
        {
            DoPlayerCollisionIneffective(playerHitBox);
        }
    }


    // Player has collided with the object's bottom
    private void PlayerBelowCollision(HitBox playerHitBox)
    {
        // Check if player is invincible or if player is sliding down a slope
        ControllerStateManager stateManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<ControllerStateManager>();
        // Only a slope slide counts from below. Invincibility still forces the hit through.
        if (stateManager.IsInvincible || (m_Affected && (!m_StunDisablesEffect
            || ((m_VehicleStateManager == null || !m_VehicleStateManager.Stunned)
            && (m_PlayerStateManager == null || !m_PlayerStateManager.IsStunned)))
            && (m_AffectedBySlopeSlide && stateManager.State == CharacterState.SLOPE_SLIDING)))
		{
				m_NumberOfHits += 1;
	            if (m_NumberOfHits >= m_NumberOfHitsToAffect)
	            {
	                // Do the object specific things.
	                DoPlayerCollisionEffective(playerHitBox);
	                m_NumberOfHits = 0;
	            }
	            else
	            {
	                DoPlayerCollisionPartlyEffective(null);
	            }

			    if (m_DamageToPlayerManager != null)
			    {
                    m_DamageToPlayerManager.DamagePlayer = false;
			    }
		}

		else
		{
			DoPlayerCollisionIneffective(playerHitBox);
		}
    }

    // Player has collided with the object's sides.
    private void PlayerSideCollision(HitBox playerHitBox)
    {
        // Check if player is invincible or if player is sliding down a slope into the object or using slidekick into the object
        ControllerStateManager stateManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<ControllerStateManager>();
        // From the side, either a crouch slide or a slope slide counts.
        if (stateManager.IsInvincible || (m_Affected && (!m_StunDisablesEffect
            || ((m_VehicleStateManager == null || !m_VehicleStateManager.Stunned)
            && (m_PlayerStateManager == null || !m_PlayerStateManager.IsStunned)))
            && ((m_AffectedBySlideKick && stateManager.State == CharacterState.CROUCH_SLIDING)
            || (m_AffectedBySlopeSlide && stateManager.State == CharacterState.SLOPE_SLIDING))))
        {
            m_NumberOfHits += 1;
            if (m_NumberOfHits >= m_NumberOfHitsToAffect)
            {
                // Do the object specific things.
                DoPlayerCollisionEffective(playerHitBox);
                m_NumberOfHits = 0;
            }
            else
            {
                DoPlayerCollisionPartlyEffective(null);
            }

            if (m_DamageToPlayerManager != null)
            {
                m_DamageToPlayerManager.DamagePlayer = false;
            }
        }

        else
        {
            DoPlayerCollisionIneffective(playerHitBox);
        }
    }

    // Player has collided with the object using the VehicleHitBox.
    private void PlayerVehicleCollision(HitBox playerHitBox)
    {
        // Unlike the body collisions, vehicle and explosion hits ignore the player's
        // invincibility.
        if (m_Affected && m_AffectedByVehicle)
        {
            if (!m_StunDisablesEffect
            || ((m_VehicleStateManager == null || !m_VehicleStateManager.Stunned)
            && (m_PlayerStateManager == null || !m_PlayerStateManager.IsStunned)))
            {
                m_NumberOfHits += 1;
                if (m_NumberOfHits >= m_NumberOfHitsToAffect)
                {
                    // Do the object specific things.
                    DoPlayerCollisionEffective(playerHitBox);
                    m_NumberOfHits = 0;
                }
                else
                {
                    DoPlayerCollisionPartlyEffective(null);
                }

                if (m_DamageToPlayerManager != null)
                {
                    m_DamageToPlayerManager.DamagePlayer = false;
                }
            }

            else
            {
                DoPlayerCollisionIneffective(playerHitBox);
            }
        }

        else
        {
            DoPlayerCollisionIneffective(playerHitBox);
        }
    }

    // Player has collided with explosion from the object.
    private void ExplosionCollision(HitBox playerHitBox)
    {
        if (m_Affected && m_AffectedByExplosion)
        {
            if (!m_StunDisablesEffect
            || ((m_VehicleStateManager == null || !m_VehicleStateManager.Stunned)
            && (m_PlayerStateManager == null || !m_PlayerStateManager.IsStunned)))
            {
                m_NumberOfHits += 1;
                if (m_NumberOfHits >= m_NumberOfHitsToAffect)
                {
                    // Do the object specific things.
                    DoPlayerCollisionEffective(null);
                    m_NumberOfHits = 0;
                }
                else
                {
                    DoPlayerCollisionPartlyEffective(null);
                }

                if (m_DamageToPlayerManager != null)
                {
                    m_DamageToPlayerManager.DamagePlayer = false;
                }
            }

            else
            {
                DoPlayerCollisionIneffective(null);
            }
        }

        else
        {
            DoPlayerCollisionIneffective(null);
        }
    }

    // Do any effects to the player when the player collides with the object and for the number of collision to be reached.
    protected virtual void DoPlayerCollisionEffective(HitBox playerHitBox)
    {
        
    }

    // Do any effects to the player when the player collides with the object and for the number of collision not to be reached.
    protected virtual void DoPlayerCollisionPartlyEffective(HitBox playerHitBox)
    {

    }

    // Do not any effects to the player when the player collides with the object.
    protected virtual void DoPlayerCollisionIneffective(HitBox playerHitBox)
    {

    }
}
