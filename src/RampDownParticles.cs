/*
 * Delays a legacy emitter's start and then ramps its emission rate down to zero. Start captures
 * the original min and max rates and switches emission off. Emission turns on once m_DelayTime has
 * elapsed, and after a further m_DelayPlusTime both rates are scaled by the remaining ramp-down
 * time each frame. OnEnable rearms both timers.
 */
using UnityEngine;

public class RampDownParticles : MonoBehaviour
{
    public float m_DelayTime;
    public float m_DelayPlusTime;
    public float m_RampDownTime;
    public float m_OrigMinEmission;
    public float m_OrigMaxEmission;

    private float m_RampDownTimer;
    private float m_DelayTimer;
    private ParticleEmitter m_Emitter;

    private void Start()
    {
        m_Emitter = GetComponent<ParticleEmitter>();
        m_OrigMinEmission = m_Emitter.minEmission;
        m_OrigMaxEmission = m_Emitter.maxEmission;
        m_Emitter.emit = false;
    }

    private void OnEnable()
    {
        m_RampDownTimer = m_RampDownTime;
        m_DelayTimer = m_DelayTime;
    }

    private void Update()
    {
        if (m_Emitter != null)
        {
            // Counting continues until m_DelayTimer reaches -m_DelayPlusTime. With delay 1 and
            // plus 0.5, emission turns on after 1 second and the ramp starts after 1.5.
            if (m_DelayTimer + m_DelayPlusTime > 0)
            {
                m_DelayTimer -= RaycastCharacterController.FrameTime;
            }

            if (m_DelayTimer <= 0 && !m_Emitter.emit)
            {
                m_Emitter.emit = true;
            }

            if (m_DelayTimer + m_DelayPlusTime <= 0)
            {
                // The multiplier is the remaining time in seconds, not a fraction. With
                // m_RampDownTime 2, the rates start at twice their captured values and reach zero
                // after 2 seconds.
                m_Emitter.minEmission = m_OrigMinEmission * m_RampDownTimer;
                m_Emitter.maxEmission = m_OrigMaxEmission * m_RampDownTimer;
                m_RampDownTimer -= RaycastCharacterController.FrameTime;

                if (m_RampDownTimer < 0)
                {
                    m_RampDownTimer = 0;
                }
            }
        }
    }
}
