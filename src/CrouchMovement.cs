/*
 * Crouching movement with three modes chosen on entry: slope sliding on a steep enough slope,
 * crouch sliding when moving fast enough, or plain crouching. Entry can shrink the colliders and
 * exit restores them. Each frame the horizontal velocity either decays by drag or, on a slope,
 * speeds up downhill and is capped, falling back to plain crouching once it gets slow enough. The
 * mode sets the requested character state and the skill event type. DoUpdate runs a short recovery
 * timer after landing from an airborne crouch and a timer that sets SquashDeath when the crouch
 * was forced while squashed.
 */
using UnityEngine;

public class CrouchMovement : BaseMovement
{

    [System.Serializable]
    public class CrouchDetails
    {
        public bool m_CanCrouch = true;
        public bool m_CanCrouchSlide = true;
        /// <summary>
        /// Slides start above m_MinVelocityForSlide (3) and end below m_MinVelocityForStopSlide
        /// (1.75), so a speed between the two keeps whichever mode is already active.
        /// </summary>
        public float m_MinVelocityForSlide = 3.0f;
        public float m_MinVelocityForStopSlide = 1.75f;
        public float m_SlopeSlideAcceleration = 6.0f;
        public float m_SlopeSlideHorizontalDrag = 7.0f;
        public float m_SlopeSlideMaxSpeed = 15.0f;
        public float m_SlopeSlideMinSlope = 15.0f;
        public float m_SlopeShootOutSpeedMultiplier = 2.0f;
        public float m_CrouchDrag = 1.0f;
        public float m_SlideDrag = 0.6f;
        public bool m_CanSlopeSlide;
        public bool m_UseHeightReduction = true;
        public float m_HeightReductionFactor = 2.0f;
        public float m_IgnoreSideCollidersHigherThan;
        public float m_HeadbuttRecoveryTime = 0.2f;
        public float m_CrouchDeathDelay = 2.0f;
    }

    public CrouchDetails m_Crouch;


    private CrouchDetails Crouch
    {
        get
        {
            return m_Crouch;
        }
    }

    private bool m_IsCrouchSliding = false;
    /// <summary>
    /// Keeps collider shrinking from being applied twice and tells OnExitMovement whether to
    /// restore the heights.
    /// </summary>
    private bool m_HeightReduced = false;
	private bool m_SlopeSliding = false;
	private float m_SlopeDirection = 0;
    /// <summary>
    /// m_RecoveryTimer blocks most exits right after a headbutt landing; m_CrouchDeathTimer, when
    /// it expires, flags a squash death.
    /// </summary>
    private float m_RecoveryTimer = 0;
    private float m_CrouchDeathTimer = 0;

    override protected void DoStart()
    {

    }

    override protected void OnEnterMovement()
    {
        // Set Up Half Height
        if (m_Controller)
        {

            // Heights shrink only once per entry, guarded by m_HeightReduced; side colliders above
            // m_IgnoreSideCollidersHigherThan are passed along to the controller.
            if (Crouch.m_UseHeightReduction && !m_HeightReduced)
            {
                m_Controller.ChangeColliderHeights(Crouch.m_HeightReductionFactor, m_Crouch.m_IgnoreSideCollidersHigherThan, true);
                m_HeightReduced = true;
            }

            if (Crouch.m_CanCrouchSlide)
            {
                if (Mathf.Abs(m_Controller.Velocity.x) > Crouch.m_MinVelocityForSlide)
                {
                    m_IsCrouchSliding = true;
                }
                else
                {
                    m_IsCrouchSliding = false;
                }
            }
            else
            {
                m_IsCrouchSliding = false;
            }

            // A slope slide takes priority over a crouch slide and is not used when crouching is
            // forced or on a bouncing platform; |TargetSlope| must be at least
            // m_SlopeSlideMinSlope (15).
            if(Crouch.m_CanSlopeSlide && !m_CollisionManager.ForceCrouch && !m_StateManager.OnBouncingPlatform && Mathf.Abs(m_Controller.TargetSlope) >= Crouch.m_SlopeSlideMinSlope)
            {
				m_SlopeSliding = true;
				m_IsCrouchSliding = false;
            }
            else
            {
                m_SlopeSliding = false;
            }

            if (m_SlopeSliding)
            {
                // State
                m_StateManager.State = CharacterState.SLOPE_SLIDING;
                m_SkillEvent.m_Type = GameEventType.e_PlayerSlopeSlide;

                //Sounds
                if (m_ParticlesSoundsManager != null)
                {
                    m_AudioSource.Play(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideSound, false);
                    m_AudioSource.Play(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideLoopSound, true);

                    if(smokeBig)
                    {
                        // The smoke's local x is moved to the side opposite CurrentDirection,
                        // keeping its distance from the character.
                        Vector3 p = smokeBig.transform.localPosition;
                        if(m_Controller.CurrentDirection > 0)
                        {
                            p.x = -Mathf.Abs(smokeBig.transform.localPosition.x);
                        }
                        else
                        {
                            p.x = Mathf.Abs(smokeBig.transform.localPosition.x);
                        }
                        smokeBig.transform.localPosition = p;
                        smokeBig.emit = true;
                    }
                }
            }
            else if (m_IsCrouchSliding)
            {
                // State
                m_StateManager.State = CharacterState.CROUCH_SLIDING;
                m_SkillEvent.m_Type = GameEventType.e_PlayerSlide;
            }
            else
            {
                // This reads the committed state, so landing straight from AIRBORNE_CROUCH starts
                // the headbutt recovery time (0.2) and plays the ground-hit sound.
                if (m_StateManager.State == CharacterState.AIRBORNE_CROUCH)
                {
                    m_RecoveryTimer = Crouch.m_HeadbuttRecoveryTime;

                    if (m_ParticlesSoundsManager != null)
                    {
                        m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtGroundSound);
                    }
                }

                // State
                m_StateManager.State = CharacterState.CROUCHING;
                m_SkillEvent.m_Type = GameEventType.e_PlayerCrouch;
            }

            // A crouch forced while squashed starts the death timer (2); leaving crouch before it
            // ends clears it in OnExitMovement.
            if(m_CollisionManager.ForceCrouch)
            {
                if(m_CollisionManager.Squashed)
                {
                    m_CrouchDeathTimer = m_Crouch.m_CrouchDeathDelay;
                }
            }
        }
    }

    override protected void OnExitMovement()
    {
        // Heights come back only if they were shrunk; the gravity modifier is reset to 1 when a
        // slope slide was active, and the recovery timer is cleared only in this branch.
        if (Crouch.m_UseHeightReduction && m_HeightReduced)
        {
            if (m_Controller)
            {
                m_Controller.ChangeColliderHeights(Crouch.m_HeightReductionFactor, 0, false);
                m_HeightReduced = false;
				if(m_SlopeSliding)
				{
                    m_Controller.SpecialGravityModifier = 1;
				}
            }

            m_RecoveryTimer = 0;
        }

        if (m_ParticlesSoundsManager != null)
        {
            m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideSound);
            m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideLoopSound);

            if(smokeBig)
            {
                smokeBig.emit = false;
            }
        }

        m_CrouchDeathTimer = 0;

        m_SlopeSliding = false;
        // Rotation updates are allowed again after any exit.
        m_Controller.AllowUpdateRotation = true;
    }

    override protected void DoUpdate()
    {
        if(m_RecoveryTimer > 0)
        {
            m_RecoveryTimer -= m_Controller.RealFrameTime;
        }

        if(m_CrouchDeathTimer > 0)
        {
            m_CrouchDeathTimer -= m_Controller.RealFrameTime;
            // SquashDeath is set on the frame the timer crosses zero, once.
            if(m_CrouchDeathTimer <= 0)
            {
                m_CollisionManager.SquashDeath = true;
            }
        }
    }

    /// <summary>
    /// Faces the velocity when moving at least m_MinVelocityForStopSlide, otherwise the input
    /// direction; with no input and low speed the facing is kept.
    /// </summary>
    override protected void DoUpdateDirection()
    {
        if (Mathf.Abs(m_Velocity.x) >= Crouch.m_MinVelocityForStopSlide)
        {
            m_Direction = (int)Mathf.Sign(m_Velocity.x);
        }
        else if (m_Input.X != 0)
        {
            m_Direction = (int)Mathf.Sign(m_Input.X);
        }
    }

    override protected bool DoCanEnterMovement()
    {
        // Entry needs the character truly grounded and not rising faster than 0.1, one of a down
        // input, a landing from AIRBORNE_CROUCH or a forced crouch, no stun and no enemy under the
        // feet.
        return m_Controller.ActuallyGrounded && (m_Input.Y < 0 || m_StateManager.State == CharacterState.AIRBORNE_CROUCH || m_CollisionManager.ForceCrouch) && m_Controller.Velocity.y <= 0.1f && !m_StateManager.IsStunned && m_CollisionManager.FeetEnemy == null;
    }

    override protected bool DoCanExitMovement()
    {
        // && binds tighter than ||: once recovery is over, exit happens when airborne and not
        // slope sliding, when not crouch sliding with no down input and no forced crouch, or on a
        // jump press. A stun or a vehicle trigger allows exit at any time, even during recovery.
        return (m_RecoveryTimer <= 0 && (!m_Controller.ActuallyGrounded && !m_StateManager.State.Equals(CharacterState.SLOPE_SLIDING) ||
                    (!m_IsCrouchSliding && m_Input.Y >= 0) && !m_CollisionManager.ForceCrouch ||
                    (m_Input.jumpButtonDown)))
                || m_StateManager.IsStunned || m_StateManager.IsInsideVehicleTrigger;
    }

    override protected void CalculateHorizontalVelocity()
    {
        if(!m_SlopeSliding)
        {
            if (m_ParticlesSoundsManager != null)
            {
                // Slope slide sounds are stopped on every frame this branch runs, including after
                // a slope slide ends here.
                m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideSound);
                m_AudioSource.Stop(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideLoopSound);
            }

            float horizontalDrag = Crouch.m_CrouchDrag;
            if (m_IsCrouchSliding)
            {
                // Sliding uses the lighter slide drag, doubled when the input points against the
                // motion.
                horizontalDrag = Crouch.m_SlideDrag;

                if (m_Input.X != 0 && Mathf.Sign(m_Input.X) != Mathf.Sign(m_Velocity.x))
                {
                    horizontalDrag *= 2.0f;
                }
            }
            // Velocity is scaled by 1 - drag * RealFrameTime; with a slide drag of 0.6 and a frame
            // time of 0.02 the factor is 0.988, so 5 becomes 4.94, and against the input the drag
            // is 1.2, giving 4.88.
            float multi = 1 - horizontalDrag * m_Controller.RealFrameTime;

            m_Velocity.x = m_Velocity.x * multi;

            // Any speed below the stop threshold ends a crouch slide and asks for CROUCHING.
            if (Mathf.Abs(m_Velocity.x) < Crouch.m_MinVelocityForStopSlide)
            {
                m_IsCrouchSliding = false;
                m_StateManager.State = CharacterState.CROUCHING;
            }
        }
        else
        {
            // Slope Sliding
            if (m_Controller.Grounded)
            {
                // The downhill direction is updated only while grounded: -sign(ActualSlope) on a
                // slope of at least the minimum angle, 0 on flatter ground. While airborne the
                // last direction is kept.
                m_Controller.AllowUpdateRotation = true;

                if (Mathf.Abs(m_Controller.ActualSlope) >= Crouch.m_SlopeSlideMinSlope)
                {
                    m_SlopeDirection = -Mathf.Sign(m_Controller.ActualSlope);
                }
                else
                {
                    m_SlopeDirection = 0;
                }
            }
            else if(m_Controller.PreviousGrounded)
            {
                // On the first frame after leaving the ground the speed is multiplied by
                // m_SlopeShootOutSpeedMultiplier (2), then capped below; a speed of 8 becomes 16
                // and is clamped to 15.
                m_Velocity.x *= m_Crouch.m_SlopeShootOutSpeedMultiplier;
            }

            if (m_SlopeDirection != 0)
            {
                m_Velocity.x += Crouch.m_SlopeSlideAcceleration * m_SlopeDirection * m_Controller.RealFrameTime;
            }
            else
            {
                float multi = 1 - Crouch.m_SlopeSlideHorizontalDrag * m_Controller.RealFrameTime;

                m_Velocity.x *= multi;
            }

            m_Velocity.x = Mathf.Clamp(m_Velocity.x, -Crouch.m_SlopeSlideMaxSpeed, Crouch.m_SlopeSlideMaxSpeed);
            // The slide ends only on flat ground below the stop speed, going back to normal
            // gravity and CROUCHING.
            if (m_SlopeDirection == 0 && Mathf.Abs(m_Velocity.x) < Crouch.m_MinVelocityForStopSlide)
            {
                m_SlopeSliding = false;
                m_Controller.SpecialGravityModifier = 1;
                m_StateManager.State = CharacterState.CROUCHING;

                if(smokeBig)
                {
                    smokeBig.emit = false;
                }
            }
        }
    }

    override protected void CalculateVerticalVelocity()
    {
        if(m_SlopeSliding && m_Controller.ActuallyGrounded)
        {
            // While slope sliding on the ground, vertical velocity is replaced by a fixed -5;
            // otherwise it is left unchanged here.
            m_Velocity.y = -5;
        }
    }

    override protected void SideCollisionHandler()
    {
        // A slope slide into an enemy in front passes through the side hit and spawns hit
        // particles from the object pool at the character's position.
        if (m_SlopeSliding && m_Controller.HasHitSides && m_CollisionManager.ForwardsEnemy != null)
        {
            m_Controller.PassThroughSides = true;

            if (m_ParticlesSoundsManager != null)
            {
                m_ObjectPool.Instantiate(m_ParticlesSoundsManager.m_ParticlesSounds.m_SlopeSlideHitParticlesPrefab, m_Transform.position, Quaternion.identity);
            }
        }
    }
}
