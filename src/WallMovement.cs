/*
 * Movement mode for wall sliding and ledge hanging. It is entered when the state manager has found
 * a ledge, or when an airborne character pressing toward a touched wall may slide. It is left on
 * grounding, stun, a dismount request, an allowed wall jump, or loss of the facing wall while
 * sliding. Sliding changes the gravity modifier and limits fall speed. Hanging zeroes gravity and
 * runs a TRANSITION, HANG, CLIMBING and FINISHED state machine kept on LedgeManager, moving the
 * hit-box colliders while hanging. On exit, a pressed jump is turned into a wall jump through the
 * state manager.
 */
using System;
using UnityEngine;

public class WallMovement : BaseMovement
{
    [Serializable]
	public class WallDetails
    {
        public bool m_CanWallSlide;
        public float m_WallSlideGravityFactor = 0.33f;
        public float m_WallSlideAdditionalDistance = 0.05f;
        public float m_WallJumpTime = 0.33f;
        public bool m_EasyWallJump = true;
        public int m_NumberOfRequiredColliders = 3;
        public bool m_CanWallJump;
        public float m_WallJumpHorizontalVelocity = 4;
        public float m_WallJumpVerticalVelocityFactor = 0.5f;
        public bool m_WallJumpOnlyInOppositeDirection = true;
        public float m_OppositeDirectionTime = 0.5f;
        /// <summary>
        /// Floor on vertical velocity while sliding. With -2, a fall at -5 is raised to -2; the
        /// default of 0 stops any downward motion, and upward speed is left alone.
        /// </summary>
        public float m_TerminalVelocity;
    }

    public WallDetails m_WallDetails;

    /// <summary>
    /// Set by the update and collision handlers to request exit. DoCanExitMovement reads it, and
    /// OnEnterMovement clears it.
    /// </summary>
    private bool m_DismountWall;
    /// <summary>
    /// Counts down from m_WallJumpTime after a slide starts. A wall jump exit is allowed only once
    /// it reaches zero.
    /// </summary>
    private float m_JumpDelay;
    /// <summary>
    /// True while climbing up. Set false when the climb test finds an obstacle, and the climb then
    /// plays back in reverse.
    /// </summary>
    private bool m_IsLedgeClimbingUp;
    /// <summary>
    /// Makes the obstacle raycast run once per climb.
    /// </summary>
    private bool m_HasDoneClimbTest;
    private Collider[] m_HitBoxColliders;
    private LedgeManager m_LedgeManager;

    protected override void DoStart()
    {
        // Caches one collider per HitBox child so ledge hanging can move and scale them.
        HitBox[] hitBoxes = GetComponentsInChildren<HitBox>();
        m_HitBoxColliders = new Collider[hitBoxes.Length];

        for (int i = 0; i < m_HitBoxColliders.Length; i++)
        {
            m_HitBoxColliders[i] = hitBoxes[i].collider;
        }

        m_LedgeManager = GetComponent<LedgeManager>();
    }

    protected override bool DoCanEnterMovement()
    {
        // A found ledge is enough to enter. Otherwise sliding requires being airborne, horizontal
        // input, no jump held, and an expired dismount cooldown. The wall in the facing direction
        // must also be touched, face up, hold no enemy, and not have sliding disabled by a
        // slide-hang enabler.
        return m_StateManager.HasFoundLedge ||
            (m_WallDetails.m_CanWallSlide &&
            !m_StateManager.IsFlyingBalloon &&
            !m_StateManager.IsStunned &&
            !m_Input.jumpButtonHeld &&
            !m_Controller.ActuallyGrounded &&
            m_StateManager.WallSlideDismountTimer <= 0 &&
            m_Input.X != 0 &&
            ((m_Controller.CurrentDirection == 1 &&
            m_CollisionManager.CollidesWithRight &&
            m_CollisionManager.RightWallFacesUp &&
            m_CollisionManager.RightEnemy == null &&
            (m_CollisionManager.RightSlideHangEnabler == null ||
            m_CollisionManager.RightSlideHangEnabler.wallSlideEnabled)) ||
            (m_Controller.CurrentDirection == -1 &&
            m_CollisionManager.CollidesWithLeft &&
            m_CollisionManager.LeftWallFacesUp &&
            m_CollisionManager.LeftEnemy == null &&
            (m_CollisionManager.LeftSlideHangEnabler == null ||
            m_CollisionManager.LeftSlideHangEnabler.wallSlideEnabled))));
    }

    protected override bool DoCanExitMovement()
    {
        // A jump exits only when wall jumping is enabled, the character is sliding rather than
        // hanging, and m_JumpDelay has run out. Loss of contact with the facing wall exits only
        // while sliding.
        return m_Controller.ActuallyGrounded ||
            m_StateManager.IsStunned ||
            m_DismountWall ||
            (m_WallDetails.m_CanWallJump &&
            !m_StateManager.IsLedgeHanging &&
            m_Input.jumpButtonDown &&
            m_JumpDelay <= 0) ||
            (!m_StateManager.IsLedgeHanging &&
            ((m_Controller.CurrentDirection == 1 && !m_CollisionManager.CollidesWithRight) ||
            (m_Controller.CurrentDirection == -1 && !m_CollisionManager.CollidesWithLeft)));
    }

    protected override void OnEnterMovement()
    {
        // Extends the controller's side probe while on the wall; OnExitMovement sets it back to 0.
        m_Controller.SideColliderAdditionalDistance = m_WallDetails.m_WallSlideAdditionalDistance;

        if (!m_StateManager.HasFoundLedge)
        {
            m_StateManager.State = CharacterState.WALL_SLIDING;
            m_SkillEvent.m_Type = GameEventType.e_PlayerWallSlide;
            m_JumpDelay = m_WallDetails.m_WallJumpTime;
        }
        else
        {
            // The hang flag is what DoUpdate, the exit test and the vertical velocity code branch
            // on.
            m_StateManager.IsLedgeHanging = true;
            m_SkillEvent.m_Type = GameEventType.e_PlayerLedgeHang;
        }

        // Cleared so a dismount request left from the previous time on the wall does not end this
        // one at once.
        m_DismountWall = false;
    }

    protected override void OnExitMovement()
    {
        m_Controller.SideColliderAdditionalDistance = 0;
        m_Controller.SpecialGravityModifier = 1f;
        // Starts the WallSlideDismountTimer that DoCanEnterMovement requires to be zero or less
        // before sliding again.
        m_StateManager.WallSlideDismountTimer = m_WallDetails.m_WallJumpTime;

        // A jump press on the exit frame makes the exit a wall jump. Horizontal speed points away
        // from the wall: facing 1 with velocity 4 gives -4. When only opposite-direction jumps are
        // allowed, facing flips and the opposite-direction timer starts.
        if (m_WallDetails.m_CanWallJump && m_Input.jumpButtonDown)
        {
            m_StateManager.WallJumping = true;
            m_StateManager.HorizontalClimbableJumpSpeed = -m_Controller.CurrentDirection * m_WallDetails.m_WallJumpHorizontalVelocity;
            m_StateManager.VerticalClimbableJumpSpeedFactor = m_WallDetails.m_WallJumpVerticalVelocityFactor;

            if (m_WallDetails.m_WallJumpOnlyInOppositeDirection)
            {
                m_StateManager.WallJumpOppositeTimer = m_WallDetails.m_OppositeDirectionTime;
                m_Controller.CurrentDirection *= -1;
            }
        }

        // Leaving while hanging clears the hang flag and puts the hit boxes back.
        if (m_StateManager.IsLedgeHanging)
        {
            m_SkillEvent.m_Type = GameEventType.e_PlayerLedgeHang;
            m_StateManager.IsLedgeHanging = false;
            DisplaceCollidersFoLedgeHang(false);
        }
    }

    protected override void DoUpdate()
    {
        if (!m_StateManager.IsLedgeHanging)
        {
            UpdateWallSlide();
        }
        else
        {
            UpdateLedgeHang();
        }
    }

    private void UpdateWallSlide()
    {
            m_JumpDelay -= m_Controller.RealFrameTime;

            // Releasing horizontal input, or pressing away from the wall, requests a dismount. X
            // is checked for zero first, and Mathf.Sign then yields 1 or -1 to compare with
            // CurrentDirection.
            if (m_Input.X == 0 || Mathf.Sign(m_Input.X) != m_Controller.CurrentDirection)
            {
                m_DismountWall = true;
            }

            // The gravity modifier is 1 plus the factor while rising and the factor alone while
            // falling. A factor of 0.33 gives 1.33 going up and 0.33 coming down.
            if (m_Velocity.y > 0)
            {
                m_Controller.SpecialGravityModifier = 1 + m_WallDetails.m_WallSlideGravityFactor;
            }
            else
            {
                m_Controller.SpecialGravityModifier = m_WallDetails.m_WallSlideGravityFactor;
            }
    }

    private void UpdateLedgeHang()
    {
        // Hanging sets position directly in each state below, with gravity's share set to zero.
        m_Controller.SpecialGravityModifier = 0;

        // Being pushed requests a dismount, but the state below still runs this frame.
        if (m_StateManager.IsPushed)
        {
            m_DismountWall = true;
        }

        switch (m_LedgeManager.m_LedgeHangState)
        {
            case LedgeHangingState.TRANSITION:
                // Slerps from the position where the ledge was grabbed to the hang point over
                // m_TransitionTime. The hang point is recomputed from the ledge transform every
                // frame.
                m_LedgeManager.m_LedgeHangTimer += m_Controller.RealFrameTime;
                m_StateManager.State = CharacterState.LEDGE_HANGING;
                m_Controller.SetPosition(Vector3.Slerp(
                    m_LedgeManager.m_LedgeHangOriginalPosition,
                    m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset), 
                    m_LedgeManager.m_LedgeHangTimer / m_LedgeManager.m_LedgeDetails.m_TransitionTime));

                // Once the timer reaches the transition time, the state becomes HANG, the timer is
                // reset for a later climb, and the hit boxes move into their hang pose.
                if (m_LedgeManager.m_LedgeHangTimer >= m_LedgeManager.m_LedgeDetails.m_TransitionTime)
                {
                    m_LedgeManager.m_LedgeHangTimer = 0;
                    m_LedgeManager.m_LedgeHangState = LedgeHangingState.HANG;
                    m_Controller.SetPosition(m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset));
                    DisplaceCollidersFoLedgeHang(true);
                }
                break;
            
            case LedgeHangingState.HANG:
                m_Controller.SetPosition(m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset));

                // Down input, or pressing away from the ledge, drops off and restores the hit
                // boxes. This test runs before the jump and climb checks.
                if (m_Input.Y < 0 || (m_Input.X != 0 && Mathf.Sign(m_Input.X) == -m_Controller.CurrentDirection))
                {
                    m_DismountWall = true;
                    DisplaceCollidersFoLedgeHang(false);
                }
                // Jump off!
                else if (m_Input.jumpButtonDown)
                {
                    // Jump in the opposite direction
                    if (m_Input.X != 0 && Mathf.Sign(m_Input.X) == -m_Controller.CurrentDirection)
                    {
                        m_StateManager.HorizontalClimbableJumpSpeed = -m_Controller.CurrentDirection * m_LedgeManager.m_LedgeDetails.m_LedgeJumpHorizontalVelocity;
                        m_StateManager.VerticalClimbableJumpSpeedFactor = m_LedgeManager.m_LedgeDetails.m_LedgeJumpVerticalVelocityFactor;
                        m_DismountWall = true;
                        DisplaceCollidersFoLedgeHang(false);
                    }
                    // Jump and climb ledge
                    else
                    {
                        // A jump without pressing away starts the same climb as up input below.
                        // The timer restarts at 0, the climb test is rearmed, and the hit boxes
                        // are restored.
                        m_LedgeManager.m_LedgeHangState = LedgeHangingState.CLIMBING;
                        m_LedgeManager.m_LedgeHangTimer = 0;
                        m_IsLedgeClimbingUp = true;
                        m_HasDoneClimbTest = false;
                        DisplaceCollidersFoLedgeHang(false);
                    }
                }
                // Climb!
                else if (m_Input.Y > 0)
                {
					m_LedgeManager.m_LedgeHangState = LedgeHangingState.CLIMBING;
                    m_LedgeManager.m_LedgeHangTimer = 0;
                    m_IsLedgeClimbingUp = true;
                    m_HasDoneClimbTest = false;
                    DisplaceCollidersFoLedgeHang(false);
                }
                break;

            case LedgeHangingState.CLIMBING:
                if (m_IsLedgeClimbingUp)
                {
                    m_LedgeManager.m_LedgeHangTimer += m_Controller.RealFrameTime;

					// When the top offset equals the hang offset there is nothing to interpolate,
					// so the character is held at the hang point.
					if (m_LedgeManager.m_LedgeClimbingTopOffset != m_LedgeManager.m_LedgeHangingOffset)
					{
						// Climb progress. With m_ClimbTime 0.5 and 0.25 s elapsed, the factor is
						// 0.5 and places the character midway between the hang and top points.
						float factor = m_LedgeManager.m_LedgeHangTimer / m_LedgeManager.m_LedgeDetails.m_ClimbTime;
                    	factor = Mathf.Clamp01(factor);
                    	m_Controller.SetPosition(Vector3.Lerp(m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset), m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeClimbingTopOffset), factor));
					}
					else
					{
						m_Controller.SetPosition(m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset));
					}

                    // Once per climb, after m_ClimbTestTime, a ray is cast along the facing
                    // direction, starting m_ClimbOffset.y above the character, for
                    // m_ClimbOffset.x, against the background layer only. Any hit whose tag
                    // differs from m_Tag reverses the climb.
                    if (!m_HasDoneClimbTest && m_LedgeManager.m_LedgeHangTimer > m_LedgeManager.m_LedgeDetails.m_ClimbTestTime)
                    {
                        m_HasDoneClimbTest = true;
                        RaycastHit[] hits = Physics.RaycastAll(m_Transform.position + m_Transform.up * m_LedgeManager.m_LedgeDetails.m_ClimbOffset.y, m_Transform.right * m_Controller.CurrentDirection, m_LedgeManager.m_LedgeDetails.m_ClimbOffset.x, 1 << m_Controller.m_BackgroundLayer);
                        bool hasNotHit = false;

                        foreach (RaycastHit hit in hits)
                        {
                            if (!hit.collider.CompareTag(m_Tag))
                            {
                                hasNotHit = true;
                            }
                        }

                        if (hasNotHit)
                        {
                            m_IsLedgeClimbingUp = false;
                            m_StateManager.State = CharacterState.LEDGE_CLIMBING_REVERSE;
                        }
                    }

                    // The climb completes once the timer passes m_ClimbTime. FINISHED then applies
                    // the final offset on the next update.
                    if (m_LedgeManager.m_LedgeHangTimer > m_LedgeManager.m_LedgeDetails.m_ClimbTime)
                    {
                        m_LedgeManager.m_LedgeHangTimer = 0;
                        m_StateManager.State = CharacterState.LEDGE_CLIMB_FINISHED;
                        m_LedgeManager.m_LedgeHangState = LedgeHangingState.FINISHED;
                    }
                    else
                    {
                        m_StateManager.State = CharacterState.LEDGE_CLIMBING;
                    }
                }
                else
                {
                    // The reverse climb counts the timer down from where it stopped, retracing the
                    // same lerp toward the hang point. At zero it returns to HANG.
                    m_LedgeManager.m_LedgeHangTimer -= m_Controller.RealFrameTime;

					if (m_LedgeManager.m_LedgeClimbingTopOffset != m_LedgeManager.m_LedgeHangingOffset)
					{
						float factor = m_LedgeManager.m_LedgeHangTimer / m_LedgeManager.m_LedgeDetails.m_ClimbTime;
                    	factor = Mathf.Clamp01(factor);
                    	m_Controller.SetPosition(Vector3.Lerp(m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeHangingOffset), m_LedgeManager.m_LedgeHangingTransform.TransformPoint(m_LedgeManager.m_LedgeClimbingTopOffset), factor));
					}

                    if (m_LedgeManager.m_LedgeHangTimer <= 0)
                    {
                        m_LedgeManager.m_LedgeHangTimer = 0;
                        m_StateManager.State = CharacterState.LEDGE_HANGING;
                        m_LedgeManager.m_LedgeHangState = LedgeHangingState.HANG;
                    }
                    else
                    {
                        m_StateManager.State = CharacterState.LEDGE_CLIMBING_REVERSE;
                    }
                }
                break;
            case LedgeHangingState.FINISHED:
                // Moves the character by m_ClimbOffset rotated into its own frame, with x mirrored
                // by facing: (0.5, 1, 0) while facing -1 becomes (-0.5, 1, 0) before rotation.
                // Clearing IsLedgeHanging sends later updates to the wall-slide path, so the
                // offset is applied once.
                Vector3 offset = m_LedgeManager.m_LedgeDetails.m_ClimbOffset;
                offset.x *= m_Controller.CurrentDirection;
                m_Controller.SetPosition(m_Transform.position + m_Transform.rotation * offset);
                m_StateManager.IsLedgeHanging = false;
                break;
        }
    }

    protected override void CalculateHorizontalVelocity()
    {
        // No sideways motion on the wall. Leaving is driven by the exit conditions and the
        // wall-jump speeds handed to the state manager.
        m_Velocity.x = 0;
    }

    protected override void CalculateVerticalVelocity()
    {
        if (!m_StateManager.IsLedgeHanging)
        {
            // Only falls faster than the terminal velocity are raised to it.
            if (m_Velocity.y < m_WallDetails.m_TerminalVelocity)
            {
                m_Velocity.y = m_WallDetails.m_TerminalVelocity;
            }
        }
        else
        {
            // Position is set directly while hanging.
            m_Velocity.y = 0;
        }
    }

    protected override void SideCollisionHandler()
    {
        // While sliding, fewer side collisions than m_NumberOfRequiredColliders (3 by default)
        // request a dismount. Hanging ignores the count.
        int numberOfRequiredColliderHits = m_WallDetails.m_NumberOfRequiredColliders;

        if (!m_StateManager.IsLedgeHanging &&
            m_Controller.NumberOfSideCollisions < numberOfRequiredColliderHits)
        {
            m_DismountWall = true;
        }
    }

    // for ledge hang:
    //	move and resize the hit box colliders to fit, and restore them otherwise.
    private void DisplaceCollidersFoLedgeHang(bool isLedgeHanging)
    {
        // Hanging moves each hit box down by the Y offset and back by the Z offset in local space
        // and sets its y scale. Restoring writes y and z position 0 and y scale 1. The x
        // components are left unchanged.
        foreach (Collider c in m_HitBoxColliders)
        {
            Vector3 translation = c.transform.localPosition;
            translation.y = isLedgeHanging ? -m_LedgeManager.m_LedgeDetails.m_LedgeHangColliderOffsetY : 0;
            translation.z = isLedgeHanging ? -m_LedgeManager.m_LedgeDetails.m_LedgeHangColliderOffsetZ : 0;
            c.transform.localPosition = translation;

            Vector3 scale = c.transform.localScale;
            scale.y = isLedgeHanging ? m_LedgeManager.m_LedgeDetails.m_LedgeHangColliderScaleY : 1;
            c.transform.localScale = scale;
        }
    }
}
