/*
 * Switches its GameObject off once a legacy particle emitter runs dry. Update compares this
 * frame's particle count with last frame's, and a drop from above zero to zero deactivates the
 * object; OnDisable then clears any leftover particles.
 */
using UnityEngine;

public class AutoDeactivateParticles : MonoBehaviour
{
    private int m_PreviousParticleCount;
    private ParticleEmitter m_ParticleEmitter;

    private void Start()
    {
        m_ParticleEmitter = GetComponent<ParticleEmitter>();
    }

    private void Update()
    {
        if (m_PreviousParticleCount > 0 && m_ParticleEmitter.particleCount == 0)
        {
            gameObject.SetActive(false);
        }

        m_PreviousParticleCount = m_ParticleEmitter.particleCount;
    }

    private void OnEnable()
    {
        // Reset so a re-enabled object is not switched off before its emitter has produced
        // particles.
        m_PreviousParticleCount = 0;
    }

    private void OnDisable()
    {
        if (m_ParticleEmitter != null)
        {
            m_ParticleEmitter.ClearParticles();
        }
    }
}
