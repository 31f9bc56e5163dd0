/*
 * Moves the platform along world x from its start position to m_MoveLength away when activated,
 * then back. It expands over m_ExpansionTime with cosine easing, holds for m_ExpandedTime,
 * retracts over m_RetractionTime, and then goes idle and deactivates itself. Motion runs in
 * Unity's Update using FrameTimeManager.FrameTime, not in DoUpdate. Activate also clears
 * m_ResetPlatform on the linked SwitchPlatform, and Deactivate sets it again.
 */
using UnityEngine;

public class ExpandingAndRetractingPlatform : Platform
{
    private enum ExpansionState
    {
        e_Idle,
        e_Expanding,
        e_Expanded,
        e_Retracting
    }

    /// <summary>
    /// Sets both the countdown and its starting length, so m_Timer / m_Time falls from 1 to 0 over
    /// each phase.
    /// </summary>
    private float Timer
    {
        set
        {
            m_Timer = value;
            m_Time = m_Timer;
        }
    }

    public SwitchPlatform m_Activator;
    public float m_MoveLength;
    public float m_ExpansionTime;
    public float m_ExpandedTime;
    public float m_RetractionTime;

    float m_Timer;
    float m_Time;

    Vector3 m_RetractedPosition;
    Vector3 m_ExpandedPosition;
    ExpansionState m_CurrentState;

    protected override void DoStart ()
    {
        m_RetractedPosition = transform.position;
        m_ExpandedPosition = m_RetractedPosition;
        // Only the x coordinate changes; a negative m_MoveLength expands toward -x.
        m_ExpandedPosition.x += m_MoveLength;
    }

    void Update()
    {
        // The countdown keeps running while idle, but ChangeState ignores idle, so nothing changes
        // until Activate.
        m_Timer -= FrameTimeManager.FrameTime;
        float t = 1.0f;
        float normalizedT = m_Timer / m_Time;
        normalizedT = Mathf.Clamp01(normalizedT);

        switch(m_CurrentState)
        {
            case ExpansionState.e_Idle:
                t = 0.0f;
                break;
            case ExpansionState.e_Expanded:
                t = 1.0f;
                break;
            case ExpansionState.e_Expanding:
                // The easing curve maps normalizedT 1, 0.5 and 0 to t 0, 0.5 and 1, so the
                // platform eases out of the retracted end and into the expanded one.
                t = (Mathf.Cos(normalizedT * Mathf.PI) + 1.0f) * 0.5f;
                break;
            case ExpansionState.e_Retracting:
                // This mirrors the expanding curve: t starts at 1 and eases down to 0.
                t = (Mathf.Cos((1.0f - normalizedT) * Mathf.PI) + 1.0f) * 0.5f;
                break;
        }
        transform.position = Vector3.Lerp(m_RetractedPosition, m_ExpandedPosition, t);
        
        if(m_Timer <= 0.0f)
        {
            ChangeState();
        }
    }

    void ChangeState()
    {
        switch(m_CurrentState)
        {
            case ExpansionState.e_Idle:
                break;
            case ExpansionState.e_Expanded:
                m_CurrentState = ExpansionState.e_Retracting;
                Timer = m_RetractionTime;
                break;
            case ExpansionState.e_Expanding:
                m_CurrentState = ExpansionState.e_Expanded;
                Timer = m_ExpandedTime;
                break;
            case ExpansionState.e_Retracting:
                m_CurrentState = ExpansionState.e_Idle;
                // Leaving the active state runs Deactivate, which lets the switch reset again.
                IsActive = false;
                break;
        }
    }
    
    protected override void Activate ()
    {
        if(m_Activator != null)
            m_Activator.m_ResetPlatform = false;
        // Activation always restarts from expanding, even if the platform is partway through a
        // cycle.
        m_CurrentState = ExpansionState.e_Expanding;
        Timer = m_ExpansionTime;
    }

    protected override void Deactivate ()
    {
        if(m_Activator != null)
            m_Activator.m_ResetPlatform = true;
    }
}
