using UnityEngine;

/// <summary>
/// Base for behaviours that follow an enemy's stuns. Start finds the enemy's StunManagers,
/// forwards their stun, mini stun and abort events to the Do hooks, then calls DoStart. It has no
/// Update of its own, so subclasses declare their own.
/// </summary>
public abstract class EnemyStunListener : MonoBehaviour
{
    protected StunManager[] m_StunManagers;

    private void Start()
    {
        // The managers on this object and its children; when there are none, those on its parents.
        m_StunManagers = GetComponentsInChildren<StunManager>();
        if (m_StunManagers.Length == 0)
        {
            m_StunManagers = GetComponentsInParent<StunManager>();
        }

        foreach (StunManager stunManager in m_StunManagers)
        {
            stunManager.RegisterStunEvent(StunEvent);
            stunManager.RegisterMiniStunEvent(MiniStunEvent);
            stunManager.RegisterAbortStunEvent(AbortStunEvent);
        }

        // Runs last so subclasses find m_StunManagers filled.
        DoStart();
    }

    // Do any extra start activities in derived classes.
    protected virtual void DoStart()
    {

    }

    private void StunEvent(float stunTime)
    {
        DoStunEvent(stunTime);
    }

    private void MiniStunEvent(float stunTime)
    {
        DoMiniStunEvent(stunTime);
    }

    /// <summary>
    /// The abort event passes 0 as the stun time, which is dropped here.
    /// </summary>
    private void AbortStunEvent(float stunTime)
    {
        DoAbortStunEvent();
    }

    // The enemy has been stunned for stunTime seconds.
    protected virtual void DoStunEvent(float stunTime)
    {

    }

    // The enemy has been partly stunned for stunTime seconds.
    protected virtual void DoMiniStunEvent(float stunTime)
    {

    }

    // The stun has been cancelled.
    protected virtual void DoAbortStunEvent()
    {

    }
}
