/*
 * Sets a child transform's local pitch (x) and roll (z) each frame from the parent helicopter's
 * velocities. The pitch target is a center tilt plus a base-velocity term and a wave term. The
 * roll target comes from the product of the two wave velocities, its sign flipping once per swell,
 * and a turn tilt replaces it when input reverses while moving. Both angles ease toward their
 * targets by a per-frame Lerp, and roll eases faster during a stun wave.
 */
using UnityEngine;

public class HelicopterTilt : MonoBehaviour 
{
    public float m_CenterTilt = 25f;
    public float m_VerticalTiltThreshold = 5f;
    public Vector3 m_MaxTilt = new Vector3(45f, 20f, 60f);
    public Vector3 m_MaxWaveTilt = new Vector3(25f, 10f, 10f);
    public float m_TiltAcceleration = 25f;
    public float m_TurnTiltAcceleration = 25f;
    public float m_TurnEffectDuration = 1f;
    public float m_StunWaveAngleMultiplier = 2f;

    private float m_TargetTilt;
    private float m_CurrentTilt;

    private float m_TargetAxialTilt;
    private float m_CurrentAxialTilt;
    private float m_CurrentAxialTiltSign = 1f;
    private float m_TurnEffectTimer;

    private Helicopter m_Helicopter;
    private Transform m_Transform;
    private VehicleStateManager m_StateManager;

    private bool m_PreviousWaveAxialTiltIncreasing;

    private void Start()
    {
        m_Transform = transform;
        m_Helicopter = GetComponentInParent<Helicopter>();
        m_StateManager = GetComponentInParent<VehicleStateManager>();
    }

    private void Update()
    {
        // The timer keeps falling below zero; only whether it is positive matters.
        m_TurnEffectTimer -= FrameTimeManager.FrameTime;

        UpdateTargetTilt();
        UpdateTargetAxialTilt();

        Vector3 localEulerAngles = m_Transform.localEulerAngles;

        // With acceleration 25 and a 0.02 s frame, half the remaining gap closes each frame; Lerp
        // clamps fractions above 1, so long frames snap to the target.
        m_CurrentTilt = Mathf.Lerp(m_CurrentTilt, m_TargetTilt, m_TiltAcceleration * FrameTimeManager.FrameTime);

        float turnTiltAcceleration = m_TurnTiltAcceleration;
        if (m_StateManager.Stunned && m_Helicopter.StunWave)
        {
            turnTiltAcceleration *= m_StunWaveAngleMultiplier;
        }

        m_CurrentAxialTilt = Mathf.Lerp(m_CurrentAxialTilt, m_TargetAxialTilt, turnTiltAcceleration * FrameTimeManager.FrameTime);

        localEulerAngles.x = m_CurrentTilt;
        localEulerAngles.z = m_CurrentAxialTilt;

        m_Transform.localEulerAngles = localEulerAngles;
    }

    #region Angle control

    private void UpdateTargetTilt()
    {
        UpdateMovementTilt();
        UpdateWaveTilt();
    }

    private void UpdateMovementTilt()
    {
        // Tilt scales with the fraction of max speed: at half speed, horizontal tilt is half of
        // m_MaxTilt.x.
        float horizontalTilt = m_MaxTilt.x * m_Helicopter.BaseVelocity.x / m_Helicopter.m_HelicopterDetails.m_MaxSpeed.x;
        float verticalTilt = m_MaxTilt.y * m_Helicopter.BaseVelocity.y / m_Helicopter.m_HelicopterDetails.m_MaxSpeed.y;

        if (m_Helicopter.m_RotatesWithInput)
        {
            horizontalTilt = Mathf.Abs(horizontalTilt);
        }
        else
        {
            horizontalTilt *= Mathf.Sign(m_Helicopter.CurrentDirection);
        }

        // A turn effect holds pitch at center. Otherwise vertical tilt wins past the threshold:
        // with max 20 at 30% vertical speed, 6 > 5 gives 25 − 6 = 19, ignoring horizontal.
        if (m_TurnEffectTimer > 0f)
        {
            m_TargetTilt = m_CenterTilt;
        }
        else if (Mathf.Abs(verticalTilt) <= m_VerticalTiltThreshold)
        {
            m_TargetTilt = m_CenterTilt + horizontalTilt;
        }
        else
        {
            m_TargetTilt = m_CenterTilt - verticalTilt;
        }
    }
    
    private void UpdateWaveTilt()
    {
        float xWaveTilt = m_MaxWaveTilt.x * m_Helicopter.WaveVelocity.x / m_Helicopter.m_HelicopterDetails.m_WaveSpeed.x;
        float yWaveTilt = m_MaxWaveTilt.y * m_Helicopter.WaveVelocity.y / m_Helicopter.m_HelicopterDetails.m_WaveSpeed.y;
        
        xWaveTilt *= Mathf.Sign(m_Helicopter.CurrentDirection);

        // This adds onto the target that UpdateMovementTilt just assigned, so the two must run in
        // that order.
        m_TargetTilt += xWaveTilt - yWaveTilt;
    }

    private void UpdateTargetAxialTilt()
    {
        UpdateTargetWaveAxialTilt();

        // The turn tilt runs after the wave tilt, so while moving it can override the roll target.
        if (m_StateManager.State == VehicleState.e_Moving)
        {
            UpdateTargetTurnAxialTilt();
        }
    }

    private void UpdateTargetWaveAxialTilt()
    {
        Vector2 waveSpeed = m_Helicopter.WaveSpeed;

        // Each WaveVelocity/WaveSpeed ratio is the axis sine, so this is max·sinX·sinY; with sines
        // 0.5 and 0.8 and a max of 10, it gives 4 degrees.
        float xyWaveTilt = m_MaxWaveTilt.z * 
            (m_Helicopter.WaveVelocity.x * m_Helicopter.WaveVelocity.y) / 
            (waveSpeed.x * waveSpeed.y);

        xyWaveTilt = Mathf.Abs(xyWaveTilt);

        if (m_Helicopter.StunWave)
        {
            xyWaveTilt *= m_StunWaveAngleMultiplier;
        }

        // Ensure a single axial tilt change per phase.
        bool waveAxialTiltIncreasing = 
            xyWaveTilt > Mathf.Abs(m_TargetAxialTilt);
        if (waveAxialTiltIncreasing && m_PreviousWaveAxialTiltIncreasing == false)
        {
            // The sign flips only on the first frame the magnitude exceeds the previous target, so
            // each rising swell swings the roll to the other side.
            m_CurrentAxialTiltSign *= -1f;
        }
        m_PreviousWaveAxialTiltIncreasing = waveAxialTiltIncreasing;

        m_TargetAxialTilt = m_CurrentAxialTiltSign * xyWaveTilt;
    }

    private void UpdateTargetTurnAxialTilt()
    {
        if (m_Helicopter.m_RotatesWithInput)
        {        
            if (m_Helicopter.BaseVelocity.x != 0f && m_Helicopter.CharacterInput.X != 0f)
            {
                // Input opposite to base motion starts the turn effect; with a max of 60 at half
                // speed to the right, the roll target becomes −30.
                if (Mathf.Sign(m_Helicopter.CharacterInput.X) == -Mathf.Sign(m_Helicopter.BaseVelocity.x))
                {
                    m_TurnEffectTimer = m_TurnEffectDuration;

                    float turnTilt = -m_MaxTilt.z * m_Helicopter.BaseVelocity.x / m_Helicopter.m_HelicopterDetails.m_MaxSpeed.x;
                    m_TargetAxialTilt = turnTilt;
                }
            }
        }
    }

    #endregion
}
