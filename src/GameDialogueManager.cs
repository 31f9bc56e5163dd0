/*
 * Starts Dialoguer conversations for the hero, keeps the popup window open while one runs, and
 * hands movement back when it ends. ContinueDialogue starts a new dialogue, or shows the current
 * sentence at once if the same dialogue is asked for again. Each Update polls DialogueManager and,
 * after a finished sentence, either advances the conversation or closes the window and notifies
 * the InteractiveDialogue. Movement comes back through m_UnblockPlayer only once the window is
 * closed and time is not paused.
 */
using UnityEngine;

public class GameDialogueManager : MonoBehaviour
{
    private DialoguerDialogues m_CurrentDialogue;
    public DialogueManager m_DialogueManager;

    private NewSimpleCharacterInput m_HeroInput;
    private WorldMapPopup m_Window;
    private InteractiveDialogue m_InteractiveDialogue;

    /// <summary>
    /// A pending request to re-enable movement, carried out in Update once the window is closed and
    /// Time.timeScale is not zero.
    /// </summary>
    private bool m_UnblockPlayer;

	// Use this for initialization
	void Start ()
    {
        // Needs a scene object named NewHeroCharacter; without one, Find returns null and the
        // GetComponent call throws.
        m_HeroInput = GameObject.Find("NewHeroCharacter").GetComponent<NewSimpleCharacterInput>();
        m_Window = GetComponent<WorldMapPopup>();

        AddDialoguerEvents();
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerDied, OnPlayerDiedEvent);
    }

    void OnDestroy()
    {
        RemoveDialoguerEvents();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Reopens the window while a dialogue is current, but not while the game is paused with
        // timeScale 0.
        if(m_CurrentDialogue != DialoguerDialogues.None && !m_Window.IsOpen() && Time.timeScale != 0.0f)
        {
            m_Window.SetOpen(true);
        }

        if(m_UnblockPlayer && !m_Window.IsOpen() && Time.timeScale != 0.0f)
        {
            m_UnblockPlayer = false;
            m_HeroInput.EnableMovement(true);
        }

        // m_InteractiveDialogue is cleared on close, so the close branch runs once per
        // conversation, and without an InteractiveDialogue no sentence is advanced here.
        if(m_DialogueManager.IsFinished && m_InteractiveDialogue != null)
        {
            if(!m_DialogueManager.ConversationIsFinished)
            {
                Dialoguer.ContinueDialogue();
            }
            else
            {
                m_Window.SetOpen(false);
                m_CurrentDialogue = DialoguerDialogues.None;
                m_HeroInput.EnableMovement(true);
                m_UnblockPlayer = true;

                m_InteractiveDialogue.DialogueEnded();
                m_InteractiveDialogue = null;
            }
        }
	}

    public void ContinueDialogue(DialoguerDialogues dialogues, GameObject popupPosition, bool blockMovement, InteractiveDialogue interactiveDialogue)
    {
        // Asking again for the running dialogue does not restart it and acts as a skip of the
        // current sentence.
        if(m_CurrentDialogue != dialogues)
        {
            if(blockMovement)
            {
                m_HeroInput.EnableMovement(false);
            }

            // The popup anchor is set before the dialogue starts, so it is in place when the
            // window opens.
            m_Window.m_ObjectWherePopsUp = popupPosition;
            Dialoguer.StartDialogue(dialogues);
            m_CurrentDialogue = dialogues;
            m_InteractiveDialogue = interactiveDialogue;
        }
        else
        {
            m_DialogueManager.ShowAllDialogue();
        }
    }

    public void EndDialogue()
    {
        if(m_CurrentDialogue != DialoguerDialogues.None)
        {
            Dialoguer.EndDialogue();
            m_CurrentDialogue = DialoguerDialogues.None;
        }

        m_HeroInput.EnableMovement(true);
        m_UnblockPlayer = true;
    }

    public void AddDialoguerEvents() 
    {
        Dialoguer.events.onTextPhase += OnTextPhaseHandler;
        Dialoguer.events.onEnded += OnTextEnded;
        Dialoguer.events.onInstantlyEnded += OnTextEnded;
    }
    
    // Remove Dialoguer events
    public void RemoveDialoguerEvents() 
    {
        Dialoguer.events.onTextPhase -= OnTextPhaseHandler;
        Dialoguer.events.onEnded -= OnTextEnded;
        Dialoguer.events.onInstantlyEnded -= OnTextEnded;
    }

    private void OnTextPhaseHandler(DialoguerTextData data) 
    {
        if(data.text != string.Empty)
        {
            m_Window.SetOpen(true);
        }
    }

    /// <summary>
    /// Movement is enabled now, and m_UnblockPlayer enables it again after the window has closed.
    /// </summary>
    private void OnTextEnded()
    {
        if(m_HeroInput != null)
        {
            m_HeroInput.EnableMovement(true);
            m_UnblockPlayer = true;
        }
    }

    private void OnPlayerDiedEvent(GameEventData data)
    {
        EndDialogue();
    }
}
