/*
 * Runs a Dialoguer dialogue as an interaction. When the player interacts, the character is kept
 * awake and the GameDialogueManager is asked to continue m_Dialogue. The player cannot leave the
 * interaction on their own. DialogueEnded stops the interaction and allows stopping again;
 * stopping lets the character sleep and ends the dialogue.
 */
using System;

public class InteractiveDialogue : InteractiveObjectListener
{
    public DialoguerDialogues m_Dialogue;
    public bool m_BlockMovement = true;

    GameDialogueManager m_DialogueManager;

    UnityEngine.MonoBehaviour m_CharacterInteracting;

    protected override void StartVirtual()
    {
        m_DialogueManager = UnityEngine.Object.FindObjectOfType<GameDialogueManager>();
        // Set again on every interaction, because DialogueEnded turns it back on.
        m_InteractiveObject.PlayerCanStopInteraction = false;
    }

    protected override void OnPlayerInteractedVirtual(UnityEngine.MonoBehaviour controller)
    {
        m_CharacterInteracting = controller;
        m_InteractiveObject.PlayerCanStopInteraction = false;

        if (controller is RaycastCharacterController)
        {
            ((RaycastCharacterController)controller).AllowedToSleep = false;
        }
        else
        {
            ControllerStateManager stateManager = ((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ControllerStateManager>();
            if (stateManager != null)
            {
                stateManager.AllowedToSleep = false;
            }
        }

        m_DialogueManager.ContinueDialogue(m_Dialogue, gameObject, m_BlockMovement, this);
    }

    protected override void OnPlayerStoppedInteractingVirtual(UnityEngine.MonoBehaviour controller)
    {
        if (controller is RaycastCharacterController)
        {
            ((RaycastCharacterController)controller).AllowedToSleep = true;
        }
        else
        {
            ControllerStateManager stateManager = ((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ControllerStateManager>();
            if (stateManager != null)
            {
                stateManager.AllowedToSleep = true;
            }
        }

        // Cleared before EndDialogue, so any DialogueEnded call after this point finds no
        // character and does nothing.
        m_CharacterInteracting = null;

        m_DialogueManager.EndDialogue();
    }

    public void DialogueEnded()
    {
        if (m_CharacterInteracting != null)
        {
            // This routes back through the registered delegate to
            // OnPlayerStoppedInteractingVirtual, which clears m_CharacterInteracting and ends the
            // dialogue. Only after that is stopping allowed again.
            m_InteractiveObject.StopInteractionWithPlayer(m_CharacterInteracting);
            m_InteractiveObject.PlayerCanStopInteraction = true;
        }
    }
}
