/*
 * Base component for platform effects. At Start it subscribes to the referenced
 * BackPushingPlatform's state-entry delegate; after that, each state entry calls the matching
 * DoEnter hook, and each Update calls the DoUpdate hook for the last entered state. Subclasses
 * override only the hooks they need, and every default does nothing.
 */
using UnityEngine;

public class BackPushingPlatformStateListener : MonoBehaviour 
{
    public BackPushingPlatform m_Platform;
    protected BackPushingPlatform.BackPushingPlatformState m_CurrentState;

    void Start()
    {
        // m_Platform must be assigned. State entries made before this Start are missed, so
        // m_CurrentState begins at its default, IDLE.
        m_Platform.RegisterEnteredDelegate(StateEnteredHandler);
        DoStart();
    }

    protected virtual void DoStart()
    {

    }

    void Update()
    {
        switch(m_CurrentState)
        {
            case BackPushingPlatform.BackPushingPlatformState.IDLE:
                DoUpdateIdle();
                break;
            case BackPushingPlatform.BackPushingPlatformState.PUSHING:
                DoUpdatePushing();
                break;
            case BackPushingPlatform.BackPushingPlatformState.BACKING:
                DoUpdateBacking();
                break;
        }
    }

    protected virtual void DoUpdateIdle()
    {

    }

    protected virtual void DoUpdatePushing()
    {

    }

    protected virtual void DoUpdateBacking()
    {

    }

    public void StateEnteredHandler(BackPushingPlatform.BackPushingPlatformState state)
    {
        switch(state)
        {
            case BackPushingPlatform.BackPushingPlatformState.IDLE:
                DoEnterIdle();
                break;
            case BackPushingPlatform.BackPushingPlatformState.PUSHING:
                DoEnterPushing();
                break;
            case BackPushingPlatform.BackPushingPlatformState.BACKING:
                DoEnterBacking();
                break;
        }

        // The state is recorded after the enter hook, so inside a DoEnter hook m_CurrentState
        // still holds the previous state.
        m_CurrentState = state;
    }

    protected virtual void DoEnterIdle()
    {

    }

    protected virtual void DoEnterPushing()
    {

    }

    protected virtual void DoEnterBacking()
    {

    }
}
