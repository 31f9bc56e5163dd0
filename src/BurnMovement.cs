using UnityEngine;

/// <summary>
/// Allows the player to move in the air as if they were in a jump position repeatedly
/// with decrease velocity after each collision with the floor, until player is no longer burning.
/// </summary>

public class BurnMovement : AirMovement {
    [System.Serializable]
    public class BurnDetails {
        public int m_NumberOfJumps = 3; // how many jumps before burning stops
        public float m_InitialVelocity = 20; // initial velocity before jumps
        public float m_VelocityDecreasePerJump = 0.5f; // velocity multiplier decrease per jump
        public float m_BlinkTime = 0.05f; // how long the player will blink on and off burning
        public Color m_BlinkColor = Color.red; // which color is the player blinking
        public AudioClip m_BurnSound;
        public ParticleSystem m_SmokeParticles; 
    }

    public BurnDetails m_BurnDetails = new BurnDetails(); // details of burn

    private int m_CurrentJump; // current jump number
    private CharacterBlink m_Blink;

    /// <summary>
    /// initialize blink component
    /// </summary>
    protected override void DoStart() {
        base.DoStart();
        m_Blink = GetComponent<CharacterBlink>();
    }

    /// <summary>
    /// applies to burn movement when state is burning
    /// </summary>
    protected override bool DoCanEnterMovement() {
        return m_StateManager.IsBurning;
    }

    /// <summary>
    /// doesn't apply to burn movement when state is not burning
    /// </summary>
    protected override bool DoCanExitMovement() {
        return m_StateManager.IsBurning == false;
    }

    /// <summary>
    /// on entering burning movement, set initial velocity and apply jump.
    /// </summary>
    protected override void OnEnterMovement() {
        base.OnEnterMovement();

        // Played before the state is set; the base entry has already run its jump and state
        // choice, which are overridden here.
        m_AudioSource.PlayOneShot(m_BurnDetails.m_BurnSound);
        m_StateManager.State = CharacterState.BURNING; // set state

        // Writes m_Jump directly, so while invincible Jump returns m_InvincibleJump and this burn
        // velocity is not used.
        m_Jump.m_JumpVelocity = m_BurnDetails.m_InitialVelocity; // set jump velocity
        m_ApplyJump = true; // apply a jump
        m_CurrentJump = 1; // set jump number to 1 - since jump just started

        m_Blink.StartBlink(m_BurnDetails.m_BlinkTime, m_BurnDetails.m_BlinkColor); // start blinking
        if (m_BurnDetails.m_SmokeParticles != null) {
            m_BurnDetails.m_SmokeParticles.enableEmission = true;
        }
    }

    /// <summary>
    /// on exiting burning movement, stop player blinking
    /// </summary>
    protected override void OnExitMovement() {
        base.OnExitMovement();
        m_Blink.StopBlink(); // stop blinking on and off
        if (m_BurnDetails.m_SmokeParticles != null) {
            m_BurnDetails.m_SmokeParticles.enableEmission = false;
        }

        // Clears any bounce latched during the burn so it does not carry into the next movement.
        m_StateManager.IsBouncing = false;
    }

    /// <summary>
    /// do nothing - no updating needs to be made while in burning movement
    /// </summary>
    protected override void DoUpdate() {
    }

    /// <summary>
    /// Repeatedly allows player to jump while player is falling and hits ground, until
    /// player is out of burning state after a number of jumps.
    /// </summary>
    protected override void FeetCollisionHandler() {
        if (enabled == true && m_Controller.HasHitFeet) {
            // if the player has landed on the ground
            if (m_Controller.Velocity.y <= 0) {
                // if player isn't out of jumps yet
                if (m_CurrentJump < m_BurnDetails.m_NumberOfJumps) {
                    // repeat jump
                    m_ApplyJump = true;
                    // reduce jump velocity by the decrease factor for each jump done
                    m_Jump.m_JumpVelocity = m_BurnDetails.m_InitialVelocity*Mathf.Pow(m_BurnDetails.m_VelocityDecreasePerJump, m_CurrentJump);
                    // increment jump
                    m_CurrentJump++;
                }
                else {
                    if (m_StateManager.IsStunned == true && m_StateManager.BurningStun == true)
                    {
                        // A burning stun restarts the whole burn sequence, resetting the jump
                        // count to 1.
                        OnEnterMovement();
                    }
                    else
                    {
                        // player is out of burning state
                        m_StateManager.IsBurning = false;
                    }
                }
            }
        }
    }
}
