/*
 * Cross-fades the object's Animation to the clip named for idle, pushing or backing whenever the
 * platform enters that state, blending over 0.1 seconds.
 */
using UnityEngine;

public class BackPushingPlatformAnimation : BackPushingPlatformStateListener 
{
    public string m_IdleAnimation;
    public string m_PushingAnimation;
    public string m_BackingAnimation;

    Animation m_Animation;
    protected override void DoStart ()
    {
        // An Animation component on the same object is required.
        m_Animation = GetComponent<Animation>();
    }

    protected override void DoEnterIdle ()
    {
        m_Animation.CrossFade(m_IdleAnimation, 0.1f);
    }

    protected override void DoEnterPushing ()
    {
        m_Animation.CrossFade(m_PushingAnimation, 0.1f);
    }

    protected override void DoEnterBacking ()
    {
        m_Animation.CrossFade(m_BackingAnimation, 0.1f);
    }
}
