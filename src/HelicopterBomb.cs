/*
 * A secondary ability that opens hatch bones over a set time while held, then keeps the bomb
 * weapon's shoot trigger on. Releasing it clears the trigger and closes the hatches. One timer
 * serves both directions: starting or ending sets it to duration minus the time remaining, so a
 * reversal midway continues from the current angle, with the hatch sounds swapped to match.
 */
using UnityEngine;

public class HelicopterBomb : SecondaryAbility 
{
    public VehicleWeapon m_BombWeapon;

    public Transform[] m_HatchBones;
    public Vector3[] m_HatchOpenLocalEulerAngles;
    /// <summary>
    /// Captured in DoStart, parallel to m_HatchBones; m_HatchOpenLocalEulerAngles is indexed the
    /// same way, so it needs at least as many entries.
    /// </summary>
    private Vector3[] m_HatchClosedLocalEulerAngles;
    public float m_HatchOpeningDuration = 1f;
    private float m_HatchOpeningTimer;

    private CustomAudioSource m_AudioSource;
    public AudioClip m_HatchOpeningSound;
    public AudioClip m_HatchClosingSound;

    protected override void DoStart()
    {
        // Hands shooting control to this script, which sets ShootTriggered.
        m_BombWeapon.OutsideScriptTriggersShoot = true;
        
        m_HatchClosedLocalEulerAngles = new Vector3[m_HatchBones.Length];
        for (int i = 0; i < m_HatchBones.Length; ++i)
        {
            m_HatchClosedLocalEulerAngles[i] = m_HatchBones[i].localEulerAngles;
        }

        m_AudioSource = GetComponent<CustomAudioSource>();
    }

    protected override void DoStartSecondaryAbility()
    {
        // With duration 1, a close with 0.4 s left becomes an open with 0.6 s left; both put the
        // bones about 65% of the way to closed.
        m_HatchOpeningTimer = m_HatchOpeningDuration - m_HatchOpeningTimer;

        if (m_AudioSource)
        {
            m_AudioSource.Stop(m_HatchClosingSound);
            m_AudioSource.Play(m_HatchOpeningSound, true);
        }
    }

    protected override void DoUpdateSecondaryEnabled()
    {
        if (m_HatchOpeningTimer > 0f)
        {
            m_HatchOpeningTimer -= FrameTimeManager.FrameTime;
            if (m_HatchOpeningTimer <= 0f)
            {
                m_HatchOpeningTimer = 0f;

                if (m_AudioSource)
                {
                    m_AudioSource.Stop(m_HatchOpeningSound);
                }
            }

            // Cosine ease: t runs from 0 when the timer equals the duration to 1 at zero, moving
            // slowly at both ends.
            float t = (Mathf.Cos(m_HatchOpeningTimer / m_HatchOpeningDuration * Mathf.PI) + 1f) * 0.5f;
            for (int i = 0; i < m_HatchBones.Length; ++i)
            {
                m_HatchBones[i].localEulerAngles = 
                    Vector3.Lerp(m_HatchClosedLocalEulerAngles[i], m_HatchOpenLocalEulerAngles[i], t);
            }
        }
        else
        {
            // Shooting starts only after the timer reaches zero, once the hatches are fully open.
            m_BombWeapon.ShootTriggered = true;
        }
    }

    protected override void DoEndSecondaryAbility()
    {
        // The trigger is cleared before closing starts, so bombs stop as the hatches begin to
        // shut.
        m_BombWeapon.ShootTriggered = false;

        m_HatchOpeningTimer = m_HatchOpeningDuration - m_HatchOpeningTimer;

        if (m_AudioSource)
        {
            m_AudioSource.Stop(m_HatchOpeningSound);
            m_AudioSource.Play(m_HatchClosingSound, true);
        }
    }

    protected override void DoUpdateSecondaryDisabled()
    {
        if (m_HatchOpeningTimer > 0f)
        {
            m_HatchOpeningTimer -= FrameTimeManager.FrameTime;
            if (m_HatchOpeningTimer <= 0f)
            {
                m_HatchOpeningTimer = 0f;

                if (m_AudioSource)
                {
                    m_AudioSource.Stop(m_HatchClosingSound);
                }
            }
            
            float t = (Mathf.Cos(m_HatchOpeningTimer / m_HatchOpeningDuration * Mathf.PI) + 1f) * 0.5f;
            for (int i = 0; i < m_HatchBones.Length; ++i)
            {
                m_HatchBones[i].localEulerAngles = 
                    Vector3.Lerp(m_HatchOpenLocalEulerAngles[i], m_HatchClosedLocalEulerAngles[i], t);
            }
        }
    }
}
