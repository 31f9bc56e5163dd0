/*
 * Restarts a particle object and turns its emitters on when pushing starts, and stops emission
 * when the platform goes idle; entering backing leaves emission unchanged.
 */
using UnityEngine;

public class BackPushingPlatformParticles : BackPushingPlatformStateListener 
{
    public GameObject m_Particles;

    ParticleEmitter[] m_Emitters;

    protected override void DoStart ()
    {   
        // Emitters are collected once, so children added later are not switched.
        m_Emitters = m_Particles.GetComponentsInChildren<ParticleEmitter>();
    }

    protected override void DoEnterPushing ()
    {
        ActivateParticles(true);
    }

    protected override void DoEnterIdle ()
    {
        ActivateParticles(false);
    }

    void ActivateParticles(bool isActive)
    {
        if(isActive)
        {
            // Turning the object off and back on restarts its effects from the beginning.
            m_Particles.SetActive(false);
            m_Particles.SetActive(true);
        }
        foreach(ParticleEmitter emitter in m_Emitters)
        {
            emitter.emit = isActive;
        }
    }
}
