/*
 * Base for components that react to an InteractiveObject on this game object or a parent. Start
 * finds that object and registers four public handlers, each of which forwards to a protected
 * virtual that subclasses override. It then calls StartVirtual. Subclass setup belongs in
 * StartVirtual, where m_InteractiveObject is already set and the handlers are already registered.
 */
using UnityEngine;

public class InteractiveObjectListener : MonoBehaviour
{
    protected InteractiveObject m_InteractiveObject;

    void Start()
    {
        // Looks on this game object first, then up through its parents.
        m_InteractiveObject = GetComponentInParent<InteractiveObject>();

        m_InteractiveObject.RegisterPlayerReachedDelegate(OnPlayerReachedObject);
        m_InteractiveObject.RegisterPlayerLeftDelegate(OnPlayerLeftObject);
        m_InteractiveObject.RegisterPlayerInteractedDelegate(OnPlayerInteracted);
        m_InteractiveObject.RegisterPlayerStoppedInteractionDelegate(OnPlayerStoppedInteracting);

        StartVirtual();
    }

    protected virtual void StartVirtual()
    {
    }

    public void OnPlayerReachedObject(MonoBehaviour controller)
    {
        OnPlayerReachedObjectVirtual(controller);
    }

    protected virtual void OnPlayerReachedObjectVirtual(MonoBehaviour controller)
    {
    }

    public void OnPlayerLeftObject(MonoBehaviour controller)
    {
        OnPlayerLeftObjectVirtual(controller);
    }

    protected virtual void OnPlayerLeftObjectVirtual(MonoBehaviour controller)
    {
    }

    public void OnPlayerInteracted(MonoBehaviour controller)
    {
        OnPlayerInteractedVirtual(controller);
    }

    protected virtual void OnPlayerInteractedVirtual(MonoBehaviour controller)
    {
    }

    public void OnPlayerStoppedInteracting(MonoBehaviour controller)
    {
        OnPlayerStoppedInteractingVirtual(controller);
    }

    protected virtual void OnPlayerStoppedInteractingVirtual(MonoBehaviour controller)
    {
    }
}
