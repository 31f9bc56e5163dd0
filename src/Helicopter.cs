/*
 * Moves a hovering vehicle each frame. It adds a player-driven base velocity to a separate
 * sine-wave bob on each axis, hands the sum to the attached controller, and keeps the velocity the
 * controller actually applied. DoUpdate updates the base and then the wave before moving. While
 * stunned, DoStunnedUpdate moves by the wave alone, and DoStun clears the base velocity first. The
 * public velocity and wave properties expose this per-frame state for tilt code to read.
 */
using UnityEngine;

public class Helicopter : Vehicle
{
    [System.Serializable]
    public class HelicopterDetails
    {
        public Vector2 m_Acceleration;
        public Vector2 m_MaxSpeed;
        public Vector2 m_Drag;

        /// <summary>
        /// While stunned, this speeds up wave timing; for cycles that began during a stun, it also
        /// enlarges wave amplitude.
        /// </summary>
        public float m_StunnedWaveMultiplier = 2f;
        public Vector2 m_WaveSpeed;
        public Vector2 m_WaveMinDuration;
        public Vector2 m_WaveMaxDuration;
    }

    public HelicopterDetails m_HelicopterDetails;

    /// <summary>
    /// Per-axis countdown through the current wave cycle; the sine phase is m_WaveTime divided by
    /// m_WaveDuration.
    /// </summary>
    private Vector2 m_WaveTime;
    private Vector2 m_WaveDuration;
    private Vector2 m_CurrentWaveVelocity;

    private Vector2 m_BaseVelocity;

    /// <summary>
    /// Set when that axis's current cycle began in the stun state; that cycle's duration was
    /// already divided by the multiplier, so its timer ticks at the normal rate.
    /// </summary>
    private bool m_StunWaveX;
    private bool m_StunWaveY;

    #region Unity methods

    protected override void DoAwake()
    {
    }

    protected override void DoStart()
    {
    }

    protected override void DoOnEnable()
    {
        m_StateManager.State = VehicleState.e_Idle;

        m_WaveTime = Vector2.zero;
        m_CurrentWaveVelocity = Vector2.zero;
        m_BaseVelocity = Vector2.zero;
    }

    protected override void DoOnDisable()
    {
    }

    protected override void DoUpdate()
    {
        UpdateBaseVelocity();
        UpdateWaveVelocity();

        // The controller may alter this sum when it moves, so Velocity is read back from it
        // afterwards.
        Velocity = m_BaseVelocity + m_CurrentWaveVelocity;

        m_AttachedController.Move(Velocity);
        Velocity = m_AttachedController.Velocity;

        // When the controller left an axis at zero, that axis's stored momentum is dropped so it
        // does not carry into the next frame.
        if (Velocity.x == 0f)
        {
            m_BaseVelocity.x = 0f;
        }

        if (Velocity.y == 0f)
        {
            m_BaseVelocity.y = 0f;
        }

        UpdateState();
    }

    #endregion

    #region Velocity control

    private void UpdateBaseVelocity()
    {
        Vector2 velocity = m_BaseVelocity;
        Vector2 moveVector = CharacterInput.MoveVector;
        // Normalizing stops diagonal input from accelerating faster than single-axis input.
        moveVector.Normalize();

        // Add momentum.
        velocity.x += m_HelicopterDetails.m_Acceleration.x * m_AttachedController.RealFrameTime * moveVector.x;
        velocity.y += m_HelicopterDetails.m_Acceleration.y * m_AttachedController.RealFrameTime * moveVector.y;

        // Drag when opposite of the input, or no input.
        if (CharacterInput.X == 0f || Mathf.Sign(CharacterInput.X) == -Mathf.Sign(velocity.x))
        {
            // With drag 2 and a 0.1 s frame, the velocity is scaled by 0.8 that frame.
            velocity.x *= (1f - m_HelicopterDetails.m_Drag.x * m_AttachedController.RealFrameTime);
        }

        if (CharacterInput.Y == 0f || Mathf.Sign(CharacterInput.Y) == -Mathf.Sign(velocity.y))
        {
            velocity.y *= (1f - m_HelicopterDetails.m_Drag.y * m_AttachedController.RealFrameTime);
        }

        // Clamp the velocity.
        velocity.x = Mathf.Clamp(velocity.x, -m_HelicopterDetails.m_MaxSpeed.x, m_HelicopterDetails.m_MaxSpeed.x);
        velocity.y = Mathf.Clamp(velocity.y, -m_HelicopterDetails.m_MaxSpeed.y, m_HelicopterDetails.m_MaxSpeed.y);

        m_BaseVelocity = velocity;
    }

    /// <summary>
    /// On each axis the timer counts down; at zero it draws a new duration between min and max,
    /// divides it by the multiplier when stunned, and restarts. Velocity is
    /// waveSpeed·sin(2π·time/duration), one full period per cycle; with duration 2 and time 0.5,
    /// sin(π/2) = 1 gives full wave speed.
    /// </summary>
    private void UpdateWaveVelocity()
    {
        float timeMultiplier = 1f;

        if (m_StateManager.State == VehicleState.e_Stunned)
        {
            timeMultiplier *= m_HelicopterDetails.m_StunnedWaveMultiplier;
        }

        if (m_StunWaveX == false)
        {
            m_WaveTime.x -= timeMultiplier * FrameTimeManager.FrameTime;
        }
        else
        {
            m_WaveTime.x -= FrameTimeManager.FrameTime;
        }

        if (m_WaveTime.x <= 0f)
        {
            m_WaveDuration.x = Random.Range(m_HelicopterDetails.m_WaveMinDuration.x, m_HelicopterDetails.m_WaveMaxDuration.x) / timeMultiplier;
            m_WaveTime.x = m_WaveDuration.x;

            // The stun flag is sampled only when a new cycle starts, so a cycle keeps its stun
            // scaling until it ends.
            if (m_StateManager.State == VehicleState.e_Stunned)
            {
                m_StunWaveX = true;
            }
            else
            {
                m_StunWaveX = false;
            }
        }

        if (m_StunWaveY == false)
        {
        m_WaveTime.y -= timeMultiplier * FrameTimeManager.FrameTime;
        }
        else
        {
            m_WaveTime.y -= FrameTimeManager.FrameTime;
        }

        if (m_WaveTime.y <= 0f)
        {
            m_WaveDuration.y = Random.Range(m_HelicopterDetails.m_WaveMinDuration.y, m_HelicopterDetails.m_WaveMaxDuration.y) / timeMultiplier;
            m_WaveTime.y = m_WaveDuration.y;

            if (m_StateManager.State == VehicleState.e_Stunned)
            {
                m_StunWaveY = true;
            }
            else
            {
                m_StunWaveY = false;
            }
        }

        // Takes the stun-scaled amplitude, so a stun cycle swings twice as far with the default
        // multiplier.
        Vector2 waveSpeed = WaveSpeed;

        m_CurrentWaveVelocity.x = waveSpeed.x * 
            Mathf.Sin(m_WaveTime.x / m_WaveDuration.x * 2f * Mathf.PI);
        m_CurrentWaveVelocity.y = waveSpeed.y * 
            Mathf.Sin(m_WaveTime.y / m_WaveDuration.y * 2f * Mathf.PI);
    }

    private void UpdateState()
    {
        // Stunned and shooting states are left unchanged here; otherwise the state simply follows
        // whether there is any move input.
        if (m_StateManager.State != VehicleState.e_Stunned && m_StateManager.State != VehicleState.e_Shooting)
        {
            if (CharacterInput.MoveVector == Vector2.zero)
            {
                m_StateManager.State = VehicleState.e_Idle;
            }
            else
            {
                m_StateManager.State = VehicleState.e_Moving;
            }
        }
    }

    public Vector2 BaseVelocity
    {
        get
        {
            return m_BaseVelocity;
        }
    }

    public Vector2 WaveVelocity
    {
        get
        {
            return m_CurrentWaveVelocity;
        }
    }

    public Vector2 WaveSpeed
    {
        get
        {
            Vector2 waveSpeed = m_HelicopterDetails.m_WaveSpeed;
            if (m_StunWaveX)
            {
                waveSpeed.x *= m_HelicopterDetails.m_StunnedWaveMultiplier;
            }
            if (m_StunWaveY)
            {
                waveSpeed.y *= m_HelicopterDetails.m_StunnedWaveMultiplier;
            }
            return waveSpeed;
        }
    }

    public bool StunWave
    {
        get
        {
            return m_StunWaveX || m_StunWaveY;
        }
    }

    #endregion

    #region Stun event

    protected override void DoStun(float direction)
    {
        // Clearing base motion leaves only the wave to drive the stunned drift.
        m_BaseVelocity = Vector2.zero;
    }

    protected override void DoStunnedUpdate()
    {
        // Moves by the wave alone, with no input, drag or UpdateState.
        UpdateWaveVelocity();

        Velocity = m_CurrentWaveVelocity;

        m_AttachedController.Move(Velocity);
        Velocity = m_AttachedController.Velocity;
    }

    #endregion
}
