/*
 * Drives a child Animation from the switch state it inherits from Switch. DoSwitchOn and
 * DoSwitchOff cross-fade to the matching clip when the state changes. DoUpdate cross-fades to the
 * current state's clip again on any frame where that clip is not enabled. A missing Animation
 * leaves the switch working with no visual change.
 */
using UnityEngine;

public class AnimationSwitch : Switch
{
    public string m_SwitchedOnAnimationName;
    public string m_SwitchedOffAnimationName;
    Animation m_Animation;

    protected override void DoStart()
    {
        m_Animation = GetComponentInChildren<Animation>();

        if (m_Animation != null)
        {
            if (m_Animation[m_SwitchedOnAnimationName] != null)
                m_Animation[m_SwitchedOnAnimationName].wrapMode = WrapMode.ClampForever;

            if (m_Animation[m_SwitchedOffAnimationName] != null)
                m_Animation[m_SwitchedOffAnimationName].wrapMode = WrapMode.ClampForever;
        }
    }

    protected override void DoUpdate()
    {
        // Restarts the clip of the current state whenever it is not playing; a missing
        // Animation or clip is skipped.
        if (m_Animation == null)
            return;

        if (m_SwitchedOn)
        {
            if (m_Animation[m_SwitchedOnAnimationName] != null && !m_Animation[m_SwitchedOnAnimationName].enabled)
            {
                m_Animation.CrossFade(m_SwitchedOnAnimationName);
            }
        }
        else
        {
            if(m_Animation[m_SwitchedOffAnimationName] != null && !m_Animation[m_SwitchedOffAnimationName].enabled)
            {
                m_Animation.CrossFade(m_SwitchedOffAnimationName);
            }
        }
    }

    protected override void DoSwitchOn()
    {
        if (m_Animation != null)
        {
            m_Animation.CrossFade(m_SwitchedOnAnimationName);
        }
    }

    protected override void DoSwitchOff()
    {
        if (m_Animation != null)
        {
            m_Animation.CrossFade(m_SwitchedOffAnimationName);
        }
    }
}
