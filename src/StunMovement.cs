/*
 * Movement mode for a stunned character, usable while the state manager reports a stun without
 * burning. Entering starts a colour blink, plays the stun sound, sets the STUNNED state and clears
 * bouncing. The first velocity update then launches the character up and against StunDirection,
 * after which horizontal speed decays by drag each frame. Exiting stops the blink.
 */
using System;
using UnityEngine;

public class StunMovement : BaseMovement
{
    [Serializable]
    public class StunDetails
    {
        public float m_StunSpeed = 10;
        public float m_Drag;
        public float m_BlinkTime = 0.05f;
        public Color m_BlinkColor = Color.red;
        public AudioClip m_StunSound;
    }

    public StunDetails m_Stun;

    private CharacterBlink m_Blink;
    private bool m_EnteringStun;

    protected override void DoStart()
    {
        m_Blink = GetComponent<CharacterBlink>();
    }

    protected override bool DoCanEnterMovement()
    {
        return m_StateManager.IsStunned && !m_StateManager.IsBurning;
    }

    protected override bool DoCanExitMovement()
    {
        return !m_StateManager.IsStunned || m_StateManager.IsBurning;
    }

    protected override void OnEnterMovement()
    {
        if (m_Blink != null)
        {
            m_Blink.StartBlink(m_Stun.m_BlinkTime, m_Stun.m_BlinkColor);
        }

        // Makes the next velocity calculation apply the one-off launch instead of drag.
        m_EnteringStun = true;
        m_AudioSource.PlayOneShot(m_Stun.m_StunSound);
        m_StateManager.State = CharacterState.STUNNED;
        m_StateManager.IsBouncing = false;
    }

    protected override void OnExitMovement()
    {
        if (m_Blink != null)
        {
            m_Blink.StopBlink();
        }

        m_StateManager.IsBouncing = false;
    }

    protected override void CalculateHorizontalVelocity()
    {
        if (m_EnteringStun)
        {
            // StunDirection is negated. A direction of 1 with speed 10 gives x = -10.
            m_Velocity.x = -m_StateManager.StunDirection * m_Stun.m_StunSpeed;
        }
        else
        {
            // Per-frame drag. With m_Drag 2 and a 0.016 s frame, speed keeps 1 - 2 * 0.016 = 0.968
            // of its value each frame.
            m_Velocity.x *= 1f - m_Stun.m_Drag * m_Controller.RealFrameTime;
        }
    }

    protected override void CalculateVerticalVelocity()
    {
        if (m_EnteringStun)
        {
            m_Velocity.y = m_Stun.m_StunSpeed;
            // Cleared here after the launch. If the vertical step ran before the horizontal one,
            // the horizontal launch would see the flag already cleared and apply drag instead.
            m_EnteringStun = false;
        }
    }
}
