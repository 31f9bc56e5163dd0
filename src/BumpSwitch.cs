/*
 * Turns the sibling Switch on when any character not tagged Enemy is added to this platform, and
 * turns it off again m_SwitchOnTime seconds later. While that timer runs, further contacts neither
 * restart it nor call SwitchOn again.
 */
using UnityEngine;

public class BumpSwitch : Platform
{
    public float m_SwitchOnTime;

    float m_Timer;
    Switch m_Switch;

    protected override void DoStart()
    {
        m_Switch = GetComponent<Switch>();
    }

    protected override void DoUpdate(float deltaTime)
    {
        // Counts down only while positive. For example, with m_SwitchOnTime 2 and steps of 0.5
        // seconds, the fourth step reaches 0 and calls SwitchOff exactly once.
        if (m_Timer > 0f)
        {
            m_Timer -= deltaTime;

            if (m_Timer <= 0f)
            {
                m_Switch.SwitchOff();
            }
        }
    }

    protected override void DoAddCharacter(RaycastCharacterController character)
    {
        if (!character.CompareTag("Enemy"))
        {
            if (m_Timer <= 0f)
            {
                m_Timer = m_SwitchOnTime;

                m_Switch.SwitchOn();
            }
        }
    }

    protected override void DoAddCharacter(NewRaycastCharacterController character)
    {
        if (!character.CompareTag("Enemy"))
        {
            if (m_Timer <= 0f)
            {
                m_Timer = m_SwitchOnTime;

                m_Switch.SwitchOn();
            }
        }
    }
}
