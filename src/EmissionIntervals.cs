/*
 * Alternates particle emission on and off. Start sets the first state from m_StartEmitting, and
 * each time the countdown reaches zero, Update flips the state and reloads the timer with
 * m_EmissionTime or m_IdleTime to match. Both a ParticleSystem and a legacy ParticleEmitter on the
 * object are driven when present.
 */
using UnityEngine;

public class EmissionIntervals : MonoBehaviour
{
    public bool m_StartEmitting = true;
    public float m_EmissionTime;
    public float m_IdleTime;

    private float m_Timer;
    private ParticleSystem m_ParticleSystem;
    private ParticleEmitter m_ParticleEmitter;
    private bool m_EmissionEnabled;

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
        m_ParticleEmitter = GetComponent<ParticleEmitter>();
        EnableEmission(m_StartEmitting);
        SetUpTimer();
    }

    private void Update()
    {
        // A duration of zero or less leaves the timer stopped, so the cycle halts in the state
        // just entered.
        if (m_Timer > 0)
        {
            m_Timer -= FrameTimeManager.FrameTime;

            if (m_Timer <= 0)
            {
                EnableEmission(!m_EmissionEnabled);
                SetUpTimer();
            }
        }
    }

    private void EnableEmission(bool enabled)
    {
        m_EmissionEnabled = enabled;

        if (m_ParticleSystem != null)
        {
            m_ParticleSystem.enableEmission = enabled;
        }

        if (m_ParticleEmitter != null)
        {
            m_ParticleEmitter.emit = enabled;
        }
    }

    private void SetUpTimer()
    {
        m_Timer = m_EmissionEnabled ? m_EmissionTime : m_IdleTime;
    }
}
