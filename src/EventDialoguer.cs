/*
 * Base for objects that react to one dialogue line. It subscribes to Dialoguer's text-phase event
 * and calls the overridable DoEvent when a line's metadata equals m_TriggeringMetadata while the
 * player is interacting with this object. OnDestroy removes the handler.
 */
using System;

public class EventDialoguer : InteractiveObjectListener
{
    public string m_TriggeringMetadata;

    bool m_PlayerInteracting;

    protected override void StartVirtual()
    {
        Dialoguer.events.onTextPhase += OnTextPhaseHandler;

    }

    void OnDestroy()
    {
        Dialoguer.events.onTextPhase -= OnTextPhaseHandler;
    }

    protected override void OnPlayerInteractedVirtual(UnityEngine.MonoBehaviour controller)
    {
        m_PlayerInteracting = true;
    }

    protected override void OnPlayerStoppedInteractingVirtual(UnityEngine.MonoBehaviour controller)
    {
        m_PlayerInteracting = false;
    }

    void OnTextPhaseHandler(DialoguerTextData data)
    {
        // A matching line that appears while no one is interacting here is ignored.
        if (m_PlayerInteracting && data.metadata.Equals(m_TriggeringMetadata))
        {
            DoEvent();
        }
    }

    protected virtual void DoEvent()
    {

    }
}
