/*
 * Plays a charge sound when pushing starts and, while the platform pushes or backs, plays footstep
 * clips in turn: the first after m_FootstepDelay, then one every m_FootstepGap.
 */
using UnityEngine;

public class BackPushingPlatformSound : BackPushingPlatformStateListener 
{
    public AudioClip m_ChargeSound;
    public AudioClip[] m_Footsteps;
    public float m_FootstepGap;
    public float m_FootstepDelay;
    float m_FootstepTimer;
    int m_FootstepIndex;

    CustomAudioSource m_AudioSource;

    protected override void DoStart ()
    {
        m_AudioSource = GetComponent<CustomAudioSource>();
    }

    protected override void DoEnterPushing ()
    {
        m_AudioSource.PlayOneShot(m_ChargeSound);
        m_FootstepTimer = m_FootstepDelay;
    }

    protected override void DoEnterBacking ()
    {
        m_FootstepTimer = m_FootstepDelay;
    }

    protected override void DoUpdatePushing ()
    {
        UpdateFootsteps();
    }

    protected override void DoUpdateBacking ()
    {
        UpdateFootsteps();
    }

    void UpdateFootsteps()
    {
        // A timer at zero or below stops the footsteps, so with m_FootstepGap at 0 only one step
        // plays per state entry.
        if(m_FootstepTimer > 0.0f)
        {
            m_FootstepTimer -= RaycastCharacterController.FrameTime;

            if(m_FootstepTimer < 0.0f)
            {
                // The index advances before playing, so with 3 clips the order is 1, 2, 0, 1 and
                // so on; with a single clip it is always 0.
                m_FootstepIndex = (m_FootstepIndex + 1) % m_Footsteps.Length;
                m_AudioSource.PlayOneShotOverride(m_Footsteps[m_FootstepIndex]);
                m_FootstepTimer = m_FootstepGap;
            }
        }
    }
}
