using UnityEngine;

/// <summary>
/// AirMovement class handles movement in the air - including jumping off the ground, and being
/// in the air due to falling.
/// </summary>

public class AirMovement : GroundMovement {

    [System.Serializable]
    public class JumpDetails {
        public bool m_CanDoubleJump; // whether or not player is allowed to double jump
        public bool m_CanHeadbutt = true; // whether or not the player can get into Airborne Crouch
        public float m_TerminalVelocity; // the maximum velocity at when falling
        public float m_JumpVelocity = 10; // initial jump velocity
        public float m_DoubleJumpVelocity = 8; // double jump velocity
        public float m_JumpOffEnemyVelocity = 12; // initial velocity from bouncing off a monster
        public float m_AirborneCrouchTerminalVelocityModifier = 2; // for when Player is airborne crouching
        public float m_JumpTimer = 0.2f; // time between jumps
        public float m_JumpHeldTime = 0.25f; // how long can Player hold the jump button for High Jump
        public float m_JumpFrameVelocity = 25; // Velocity to be increased by per Frame while Jump Button is held.
        public float m_FallVelocity = -1; // at what downward velocity will the character just be considered to be falling.
        public bool m_JumpEnabled = true;
        public bool m_JumpOffEnemyEnabled = true;
        public float m_SlopeMomentumRatioInX = 0.5f; // how much momentum the Player preserves from slope sliding
        public float m_SlopeJumpingDrag = 5.0f; // how much momentum is preserved with Player jumps from slope sliding
        public float m_MinimumAirborneTime = 0.5f; // what is the minimum airborne time in order to apply correct physics materials to feet
    }
    // accessors and mutators
    public JumpDetails Jump {
        // Reads the invincible set whenever the state manager reports invincibility, so each
        // tuning value must be set on both copies or it silently differs while invincible.
        get { return (m_StateManager.IsInvincible == true) ? m_InvincibleJump : m_Jump; }
    }
    // private attributes
    public JumpDetails m_Jump = new JumpDetails();  // jump details
    public JumpDetails m_InvincibleJump = new JumpDetails(); // jump details when invincible
    protected bool m_ApplyJump; // whether or not a jump should be applied
    private bool m_RunEnabled; // is running currently enabled for this controller

    private bool m_JumpingFromSlopeSliding; // if the player jumped from slope sliding
    
    private bool m_BounceOnEnemy; // if the player bounced off an enemy
    private float m_BounceVelocity; // how much player bounced off surface
    private int m_JumpCount; // how many jumps have been performed in the air

    private float m_PreviousInputY; // determine when the player has pressed the "Up" key

    private Transform  m_InstantiatedJumpSmoke;
    private float m_JumpSmokeTimer = 0;

    /// <summary>
    /// When the player is in the air they are not allowed to run.
    /// </summary>
    protected override void DoStart() {
        // player is not allowed to run in the air
        m_RunEnabled = Movement.m_RunEnabled;
        
        // make sure Mario Head Particles are off
        if (m_ParticlesSoundsManager != null && m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles != null) {
            m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles.emit = false;
        }
    }

    /// <summary>
    /// On entering the AirMovement, determine whether or not the player is jumping or falling
    /// and set states accordingly.
    /// </summary>
    protected override void OnEnterMovement() {
        CharacterState _previousState = m_StateManager.State;
        // update input
        if (m_Input != null) {
            // Seeded on entry so a stick already held down at the moment of entering the air does
            // not count as a fresh up-to-down press in DoUpdate.
            m_PreviousInputY = m_Input.Y;
            // if player is on ground and jump is pressed
            if ((m_Input.jumpButtonDown  && Jump.m_JumpEnabled == true && m_Controller.Grounded == true  && (m_StateManager.ClimbBlockTimer <= 0.0f || m_StateManager.JumpFromClimbable == true)) || 
                (m_StateManager.WallJumping == true)) {
                // initiate jump
                m_ApplyJump = true;
                // don't be affected by anything while jump is being applied
                m_Controller.IgnoreFeetCollisions = true;
                // check if player was slope sliding prior to jumping
                if(m_StateManager.State == CharacterState.SLOPE_SLIDING){
                    // Chosen here because the slope sliding state is overwritten with JUMPING a
                    // few lines below.
                    m_JumpingFromSlopeSliding = true;
                }
                else{
                    m_JumpingFromSlopeSliding = false;
                }
                // check if jumping off slippery platform
                if (m_StateManager.OnSlipperyPlatform == true) {
                    m_StateManager.JumpingFromSlipperyPlatform = true;
                }
                else {
                    m_StateManager.JumpingFromSlipperyPlatform = false;
                }
                // enter jumping state
                m_StateManager.State = CharacterState.JUMPING;
                // send player jumped event
                m_SkillEvent.m_Type = GameEventType.e_PlayerJumped;

                // The jump sound is only played when the manager exists; the smoke is also skipped
                // when no smoke prefab is set, which leaves m_JumpSmokeTimer at zero.
                if (m_ParticlesSoundsManager != null) {
                    m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.jumpSound);

                    if (m_ParticlesSoundsManager.m_ParticlesSounds.m_JumpSmoke != null) {
                        m_InstantiatedJumpSmoke = ObjectPool.Instance.Instantiate(m_ParticlesSoundsManager.m_ParticlesSounds.m_JumpSmoke,
                                                                                  m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.position,
                                                                                  Quaternion.identity);
                        // Parented to the player so the smoke follows the jump until
                        // m_JumpSmokeTimer runs out or the player lands.
                        m_InstantiatedJumpSmoke.parent = m_Transform;
                        m_InstantiatedJumpSmoke.localPosition = m_ParticlesSoundsManager.m_ParticlesSounds.smallSmokeTransform.localPosition;
                        m_JumpSmokeTimer = m_ParticlesSoundsManager.m_ParticlesSounds.m_JumpSmokeTime;
                    }
                }
            }
            else if(Jump.m_CanHeadbutt == true && m_StateManager.State == CharacterState.FLYING_BALLOON && m_Input.Y < 0){
                // Entering from a balloon flight while holding down goes straight into the
                // headbutt instead of the jump or fall checks.
                EnterHeadButt();
            } else if (m_Controller.Velocity.y < Jump.m_FallVelocity) {
                // enter falling state
                m_StateManager.State = CharacterState.FALLING;
            } else {
                // enter airborne state
                m_StateManager.State = CharacterState.AIRBORNE;
            }            

            // stop running when airborne
            if (m_Input.RunningMultiplier < 2) {
                // Below a multiplier of 2 the current run flag is saved and running is switched
                // off in the air; OnExitMovement puts the saved value back.
                m_RunEnabled = Movement.m_RunEnabled;
                Movement.m_RunEnabled = false;
            } else {
                Movement.m_RunEnabled = m_RunEnabled;
            }
        }
        
        // balloon power cannot be used more than once in air
        if (_previousState != CharacterState.FLYING_BALLOON && _previousState != CharacterState.STUNNED) {
            // Re-arms the balloon for this airborne spell, except when entering from balloon
            // flight or a stun, so it cannot be used twice in one flight.
            m_StateManager.AlreadyUsedBalloon = false;
        }

        m_StateManager.JumpTimer = 0.0f;
        m_BounceOnEnemy = false;
    }

    /// <summary>
    /// When exiting clear the attributes.
    /// </summary>
    protected override void OnExitMovement() {
        if (m_Input != null) {
            Movement.m_RunEnabled = m_RunEnabled;
        }
        
        m_JumpCount = 0;
        m_Controller.SpecialGravityModifier = 1;
        m_StateManager.JumpTimer = 0.0f;
        
        // make sure Mario Head Particles are off
        if (m_ParticlesSoundsManager != null && m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles != null) {
            m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles.emit = false;
        }
        
        // Smoke is hidden on exit only when grounded; otherwise its own timer in DoUpdate hides
        // it.
        if (m_InstantiatedJumpSmoke != null && m_Controller.Grounded == true) {
            m_InstantiatedJumpSmoke.gameObject.SetActive(false);
        }

        // Must be cleared here as well, since exiting before JumpTimer reaches
        // m_MinimumAirborneTime would otherwise leave feet collisions ignored in the next
        // movement.
        m_Controller.IgnoreFeetCollisions = false;
    }

    /// <summary>
    /// Condition for entering air state - either jump is pressed while on the ground - or being falling.
    /// </summary>
    protected override bool DoCanEnterMovement() {
        // Entered when off the ground, or on a jump press that is not blocked by a forced crouch;
        // balloon flight, stun and burning always keep this movement out.
        return ((m_Controller.Grounded == false || ((m_Input.jumpButtonDown == true && Jump.m_JumpEnabled == true) && m_CollisionManager.ForceCrouch == false)) && m_StateManager.IsFlyingBalloon == false && m_StateManager.IsStunned == false && m_StateManager.IsBurning == false);
    }

    /// <summary>
    /// Determine if ground is hit and if there is no jump.
    /// </summary>
    protected override bool DoCanExitMovement() {
        // Exit needs every condition to allow it: grounded with no pending bounce, not in a
        // vehicle trigger, no ledge found, jump not held unless the balloon is cooling down, not
        // stunned and not burning. Pressing into a left wall that faces up, or simply touching an
        // up-facing right wall while facing right, also forces an exit.
        return ((m_Controller.Grounded == true && m_BounceOnEnemy == false && m_StateManager.IsBouncing == false) == false && 
            m_StateManager.IsInsideVehicleTrigger == false && m_StateManager.HasFoundLedge == false && (m_StateManager.BalloonCooldownTimer > 0 || m_Input.jumpButtonHeld == false) &&
                m_StateManager.IsStunned == false && m_StateManager.IsBurning == false) == false ||
            (m_Input.X != 0 && m_Controller.CurrentDirection == -1 && m_CollisionManager.CollidesWithLeft == true && m_CollisionManager.LeftWallFacesUp == true) ||
                (m_Controller.CurrentDirection == 1 && m_CollisionManager.CollidesWithRight == true && m_CollisionManager.RightWallFacesUp == true);
    }

    /// <summary>
    /// Update the state while airborne.
    /// </summary>
    protected override void DoUpdate() {
        // Turn off ignoring feet collisions when jump timer has been exceeded.
        if(m_Controller.IgnoreFeetCollisions == true && m_StateManager.JumpTimer > Jump.m_MinimumAirborneTime) {
            m_Controller.IgnoreFeetCollisions = false;
        }
        
        if (m_JumpSmokeTimer > 0) {
            m_JumpSmokeTimer -= m_Controller.RealFrameTime;
            if (m_JumpSmokeTimer <= 0) {
                // Counts down in real frame time so the smoke disappears after m_JumpSmokeTime
                // even while the player is still in the air.
                m_InstantiatedJumpSmoke.gameObject.SetActive(false);
            }
        }

        m_StateManager.JumpTimer += m_Controller.RealFrameTime;

        // detect up to down press
        bool headButtPressed = false;
        // Fires only on the transition from neutral or up to down, so holding down does not
        // retrigger the headbutt every frame.
        if (Jump.m_CanHeadbutt == true && m_Input.Y < 0 && m_PreviousInputY >= 0)
        {
            EnterHeadButt();
            headButtPressed = true;
        }
        m_PreviousInputY = m_Input.Y;

        if (m_StateManager.IsBouncing == true) {
            m_BounceOnEnemy = true;
            // The bounce itself is applied later in CalculateVerticalVelocity; here it is only
            // latched, and the flag is consumed so it is used once.
            m_BounceVelocity = m_StateManager.PlayerBounceVelocity;
            // in case Player is headbutting
            if (m_StateManager.State == CharacterState.AIRBORNE_CROUCH) {
                // A headbutt landing on an enemy uses the fixed jump-off velocity and restores
                // normal gravity instead of the reported bounce speed.
                m_BounceVelocity = Jump.m_JumpOffEnemyVelocity;
                m_Controller.SpecialGravityModifier = 1;
            }

            m_StateManager.IsBouncing = false;

            //Need to turn this off as if the player doesn't jump again, player will be allowed to fly (jump) indefinitely.
            m_StateManager.AlreadyUsedBalloon = false;
        }

        // check if going into fall state
        if (m_Controller.ActuallyGrounded == false) {
            // While headbutting the state is kept as AIRBORNE_CROUCH until a bounce breaks it.
            if (m_StateManager.State != CharacterState.AIRBORNE_CROUCH) {
                // Particles are left on during the frame the headbutt starts, since EnterHeadButt
                // has just switched them on.
                if ((headButtPressed == false) &&
                    m_ParticlesSoundsManager != null && m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles != null) {
                    // make sure Mario Head Particles are off
                    m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles.emit = false;
                }
                
                // A jump count of 2 means a double jump, which keeps its own state while still
                // rising.
                if (m_Controller.Velocity.y < Jump.m_FallVelocity) {
                    // enter falling state
                    m_StateManager.State = CharacterState.FALLING;
                } else if (m_JumpCount != 2) {
                    // enter airborne state
                    m_StateManager.State = CharacterState.AIRBORNE;
                } else {
                    m_StateManager.State = CharacterState.DOUBLE_JUMPING;
                }
            } else if (m_BounceOnEnemy == true) {
                m_StateManager.State = CharacterState.AIRBORNE;
            }
        }
    }

    /// <summary>
    /// Update the direction of the controller - if not headbutting.
    /// </summary>
    protected override void DoUpdateDirection() {
        // Facing is frozen during a headbutt and a wall jump.
        if (m_StateManager.State != CharacterState.AIRBORNE_CROUCH && m_StateManager.WallJumping == false) {
            base.DoUpdateDirection();
        }
    }

    /// <summary>
    /// Calculate horizontal velocity.
    /// </summary>
    protected override void CalculateHorizontalVelocity() {
        // if jumped off a climbable, apply pre-defined speed
        if (m_StateManager.HorizontalClimbableJumpSpeed != 0) {
            m_Velocity.x = m_StateManager.HorizontalClimbableJumpSpeed;
            // Consumed after one frame, so the climbable jump speed is a single impulse and normal
            // air control takes over afterwards.
            m_StateManager.HorizontalClimbableJumpSpeed = 0;
        } else if (m_StateManager.State != CharacterState.AIRBORNE_CROUCH && m_StateManager.IsPushed == false) {
            // get current values
            float _realFrameTime = m_Controller.RealFrameTime;
            // Linear per-frame drag factor; for example with a drag of 2 and a frame of 0.02 s
            // velocity keeps 0.96 of itself. It goes negative if drag times frame time exceeds 1.
            float _oldDragValue = 1.0f - CurrentDrag * _realFrameTime;
            if (m_JumpingFromSlopeSliding) {
                // After a slope slide the stronger m_SlopeJumpingDrag replaces normal drag, so the
                // slide momentum decays faster in the air.
                _oldDragValue = 1.0f - Jump.m_SlopeJumpingDrag * _realFrameTime;
            }
            float _accelerationSpeed = CurrentAcceleration;

            // figure out x based on inputs
			float _x = m_Input != null ? m_Input.X : 0;
            if (Movement.m_RunEnabled == true) {
				_x *= m_Input != null ? m_Input.RunningMultiplier : 1.0f;
            }
            
            if (m_StateManager.WallJumping == true) {
                // A wall jump overrides input with half strength in the facing direction, which
                // also makes it count as a walk below.
                _x = m_Controller.CurrentDirection * 0.5f;
            }

            // if there is any horizontal movement input
            if (_x != 0) {
                // get acceleration - if it's low enough, it's walk. otherwise run.
                bool _walk = false;
                // Input strictly between -1 and 1 counts as walking; a full press, or input scaled
                // by the running multiplier to 1 or beyond, counts as running.
                if (_x > 0 && _x < 1 || _x < 0 && _x > -1) {
                    _walk = true;
                }

                // calculate x based on velocity
                float _newX = m_Velocity.x + _realFrameTime * _accelerationSpeed * _x;

                // calculate any drag that needs to be applied
                _newX *= _oldDragValue;

                // if moving in opposite direction apply acceleration regardless of top speed cap
                if (_walk == true) {
                    // Above the cap and still pushing the same way, only drag is applied, so speed
                    // carried in from elsewhere decays instead of being clamped at once.
                    if ((m_Velocity.x > Movement.m_WalkSpeed && _x >= 0) || (m_Velocity.x < Movement.m_WalkSpeed * -1 && _x <= 0)) {
                        m_Velocity.x = m_Velocity.x * _oldDragValue;
                    }
                    else {
                        m_Velocity.x = _newX;

                        if (m_Velocity.x > Movement.m_WalkSpeed) {
                            m_Velocity.x = Movement.m_WalkSpeed;
                        }
                        else if (m_Velocity.x < -1.0f * Movement.m_WalkSpeed) {
                            m_Velocity.x = -1.0f * Movement.m_WalkSpeed;
                        }
                    }
                }
                else {
                    if ((m_Velocity.x > Movement.m_RunSpeed && _x >= 0) || (m_Velocity.x < Movement.m_RunSpeed * -1 && _x <= 0)) {
                        m_Velocity.x = m_Velocity.x * _oldDragValue;
                    }
                    else {
                        m_Velocity.x = _newX;

                        if (m_Velocity.x > Movement.m_RunSpeed) {
                            m_Velocity.x = Movement.m_RunSpeed;
                        }
                        else if (m_Velocity.x < -1.0f * Movement.m_RunSpeed) {
                            m_Velocity.x = -1.0f * Movement.m_RunSpeed;
                        }
                    }
                }
            } else {
                // if no input drag is always applied
                m_Velocity.x = m_Velocity.x * _oldDragValue;
            }

            // Tiny residual speeds below the skin size are snapped to zero so the player comes to
            // rest.
            if (Mathf.Abs(m_Velocity.x) < Movement.m_SkinSize) {
                m_Velocity.x = 0;
            }
        } else {
            // if in airborne crouch, velocity is 0 in x axis
            m_Velocity.x = 0;
        }
    }

    /// <summary>
    /// Calculate vertical velocity.
    /// </summary>
    protected override void CalculateVerticalVelocity() {
        if (m_ApplyJump == true) {        
            
            // Replaces the velocity component along gravity with the jump speed against gravity,
            // keeping the sideways part; for example a jump velocity of 10 with a factor of 1
            // gives 10 upward whatever the previous fall speed was.
            m_Velocity += -(Jump.m_JumpVelocity*m_StateManager.VerticalClimbableJumpSpeedFactor + Vector3.Dot(m_Velocity, m_Controller.LocalGravityDirection)) * (Vector2)(m_Controller.LocalGravityDirection);  

            // if jump has been applied
            if (m_Velocity.y > 0) {
                // The jump stays pending until the upward velocity is actually positive, and only
                // then resets the climbable factor and counts the first jump.
                m_StateManager.VerticalClimbableJumpSpeedFactor = 1;
                m_JumpCount = 1;
                m_ApplyJump = false;
            }
        } else {
            // if in the air allow double jump until cap reached
            if (m_JumpCount == 1 && Jump.m_CanDoubleJump == true && m_Input.jumpButtonDown == true) {
                // Only possible after the first jump counted; the count of 2 blocks a third jump.
                m_Velocity += -(Jump.m_DoubleJumpVelocity + Vector3.Dot(m_Velocity, m_Controller.LocalGravityDirection)) * (Vector2)(m_Controller.LocalGravityDirection);
                m_JumpCount = 2;

                // send double jump event
                m_SkillEvent.m_Type = GameEventType.e_PlayerDoubleJumped;
                SendEvent();
                m_StateManager.JumpTimer = 0.0f;
                
                if (m_ParticlesSoundsManager != null) {
                    m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.doubleJumpSound);
                }
            }

            // if bouncing of enemy
            if (m_BounceOnEnemy == true) {
                m_BounceOnEnemy = false;
                m_Velocity += (-m_BounceVelocity - Vector3.Dot(m_Controller.LocalGravityDirection, m_Velocity)) * (Vector2)(m_Controller.LocalGravityDirection);
                m_StateManager.State = CharacterState.AIRBORNE;
                m_StateManager.ForceStateEvent = true;
                // A count of 3 blocks the double jump after an enemy bounce and keeps DoUpdate out
                // of DOUBLE_JUMPING.
                m_JumpCount = 3;
                m_StateManager.JumpTimer = 0.0f;
            }

            // don't exceed world terminal velocity
            float _terminalVelocity = Jump.m_TerminalVelocity;
            // if and airborne crouch, apply modifier
            if (m_StateManager.State == CharacterState.AIRBORNE_CROUCH) {
                // Terminal velocity is negative, so the headbutt modifier of 2 doubles the allowed
                // fall speed, for example -10 becomes -20.
                _terminalVelocity *= Jump.m_AirborneCrouchTerminalVelocityModifier;
            }
            if (m_Velocity.y < _terminalVelocity) {
                m_Velocity.y = _terminalVelocity;
            }
        }
    }
    
    protected override void FeetCollisionHandler() {
        if (m_Controller.HasHitFeet) {
            // Touching ground cancels any pending bounce so it is not applied after landing.
            m_BounceOnEnemy = false;
            m_BounceVelocity = 0;
            if (m_CollisionManager.FeetEnemy != null) {
                // pass through enemy
                m_Controller.PassThroughFeet = true;
            }

            if (m_StateManager.State == CharacterState.AIRBORNE_CROUCH && m_ParticlesSoundsManager != null && 
                m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtParticlesPrefab != null) {
                m_ObjectPool.Instantiate(m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtParticlesPrefab, m_Transform.position, Quaternion.identity);
            }
        }
    }

    protected override void HeadCollisionHandler() {
        if (m_ParticlesSoundsManager != null) {
            // Only a head hit while still rising plays the bump sound.
            if (m_Controller.HasHitHead && m_Controller.Velocity.y > 0) {
                m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.headbumpSound);
            }
        }
    }

    protected override void SideCollisionHandler() {}

    /// <summary>
    /// Enter the headbutt state.
    /// </summary>
    private void EnterHeadButt() {
        m_StateManager.State = CharacterState.AIRBORNE_CROUCH;
        m_SkillEvent.m_Type = GameEventType.e_PlayerHeadButt;
                
        SendEvent();
        
        // The same modifier scales gravity during the headbutt; it is reset to 1 on exit or on an
        // enemy bounce.
        m_Controller.SpecialGravityModifier = Jump.m_AirborneCrouchTerminalVelocityModifier;
        
        if (m_ParticlesSoundsManager != null) {
            m_AudioSource.PlayOneShot(m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtBeginningSound);
            
            if (m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles != null) {
                m_ParticlesSoundsManager.m_ParticlesSounds.m_HeadButtStateParticles.emit = true;
            }
        }
    }
}
