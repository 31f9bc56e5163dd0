/*
 * Drives how a weapon reacts to stuns. A full stun disables the weapon, emits smoke and tilts it
 * toward m_StunnedAngle, then tilts it back before restoring it. A mini stun disables the weapon,
 * switches the stun managers to unaffected and makes the character blink. The base class calls
 * DoStart, DoStunEvent, DoMiniStunEvent and DoAbortStunEvent, which set m_Timer and the two flags.
 * Update then counts m_Timer down by FrameTimeManager.FrameTime and runs whichever phase the flags
 * select.
 */
using UnityEngine;

public class CannonStunManager : EnemyStunListener
{
    public float m_InvulnerableTimeOnMiniStun;
    public Color m_BlinkColor = Color.red;
    public float m_BlinkTime = 0;
    public float m_StunnedAngle = 0;
    public float m_Speed = 0;
    public ParticleSystem m_StunSmokeParticles;

    private VehicleWeapon m_VehicleWeapon;
    private Vector3 m_InitialEulerAngles;
    private Transform m_Transform;
    private float m_Timer;
    private bool m_IsStunned;
    private bool m_IsMiniStunned;
    private float m_InitialAngle;
    private CharacterBlink m_Blink;

    protected override void DoStart()
    {
        // The VehicleWeapon is looked for on this object first, then up the parents.
        m_VehicleWeapon = GetComponent<VehicleWeapon>();
        if (m_VehicleWeapon == null) 
        {
            m_VehicleWeapon = GetComponentInParent<VehicleWeapon>();
        }

        m_Transform = transform;

        m_Blink = GetComponentInParent<CharacterBlink>();

        // Rest orientation, restored when the stun ends or is aborted.
        m_InitialEulerAngles = m_Transform.localEulerAngles;
        // Smoke runs only during a full stun.
        m_StunSmokeParticles.enableEmission = false;
    }

    private void Update()
    {
        // A timer at or below zero means idle, and nothing happens until a stun event sets it.
        if (m_Timer > 0)
        {
            if (!m_IsMiniStunned) 
            {
                // The target is m_StunnedAngle during the stun phase and 0 during the return
                // phase.
                float angle = CalculateAngle();
                float wantedAngle = 0;
                if (m_IsStunned) 
                {
                    wantedAngle = m_StunnedAngle;
                }

                float delta = wantedAngle - angle;
                float sign = Mathf.Sign(delta);
                // For a positive delta the step is limited to m_Speed times the frame time. For
                // example, m_Speed 90 at 0.02 s per frame allows 1.8 degrees per frame.
                m_Transform.Rotate(Vector3.right, Mathf.Min(delta, m_Speed * FrameTimeManager.FrameTime));

                m_Timer -= FrameTimeManager.FrameTime;
                // Two-phase timer: when the stun time runs out, a fixed 1 second return phase
                // follows. When that phase also expires, the pose, the weapon angle and the
                // weapon's enabled state are restored.
                if (m_Timer <= 0) 
                {
                    if (m_IsStunned) 
                    {
                        m_IsStunned = false;
                        m_Timer = 1;
                    }
                    else 
                    {
                        m_Transform.localEulerAngles = m_InitialEulerAngles;
                        m_VehicleWeapon.ResetAngle();
                        StunWeapon(false);

                        m_StunSmokeParticles.enableEmission = false;
                    }
                }
            }
            else 
            {
                // Mini stun: the character blinks for m_InvulnerableTimeOnMiniStun seconds, and
                // StartBlink is issued again whenever a blink finishes before the timer does.
                m_Timer -= FrameTimeManager.FrameTime;

                if (!m_Blink.IsBlinking) 
                {
                    m_Blink.StartBlink(m_BlinkTime, m_BlinkColor);
                }

                if (m_Timer <= 0)
                {
                    m_Blink.StopBlink();

                    // Turns stun handling back on after DoMiniStunEvent switched it off.
                    foreach (StunManager manager in m_StunManagers) 
                    {
                        manager.Affected = true;
                    }

                    m_IsMiniStunned = false;
                    StunWeapon(false);
                }
            }
        }
    }

    /// <summary>
    /// stunTime sets only the tilt phase; Update adds the 1 second return phase afterwards.
    /// </summary>
    protected override void DoStunEvent(float stunTime)
    {
        m_IsStunned = true;
        StunWeapon(true);
        m_Timer = stunTime;
        m_InitialAngle = CalculateAngle();
        m_StunSmokeParticles.enableEmission = true;
    }

    private void StunWeapon(bool isStunned)
    {
        m_VehicleWeapon.enabled = !isStunned;
    }

    /// <summary>
    /// Cancels either kind of stun at once and restores everything Update would otherwise restore
    /// at the end: the pose, the weapon angle, the weapon's enabled state, the stun managers and
    /// the smoke.
    /// </summary>
    protected override void DoAbortStunEvent()
    {
        if (m_IsMiniStunned)
        {
            m_Blink.StopBlink();
        }
        m_IsStunned = false;
        m_IsMiniStunned = false;
        m_Timer = 0;
        m_Transform.localEulerAngles = m_InitialEulerAngles;
        m_VehicleWeapon.ResetAngle();
        StunWeapon(false);

        foreach (StunManager manager in m_StunManagers) 
        {
            manager.Affected = true;
        }

        m_StunSmokeParticles.enableEmission = false;
    }

    protected override void DoMiniStunEvent(float duration)
    {
        foreach (StunManager manager in m_StunManagers) 
        {
            manager.Affected = false;
        }

        // The length of the mini stun comes from m_InvulnerableTimeOnMiniStun.
        m_Timer = m_InvulnerableTimeOnMiniStun;
        m_IsMiniStunned = true;
        StunWeapon(true);
    }

    /// <summary>
    /// Signed tilt in degrees between world up and local up. The sign is positive when local up
    /// leans toward world left, so leaning 30 degrees left gives 30 and leaning 30 degrees right
    /// gives -30.
    /// </summary>
    private float CalculateAngle()
    {
        float angle = Vector3.Angle(Vector3.up, m_Transform.up);
        angle *= Mathf.Sign(Vector3.Dot(m_Transform.up, Vector3.left));
        return angle;
    }
}
