/*
 * Reveals Dialoguer sentences in a label one letter at a time and signals when each sentence and
 * the conversation are done. A text phase stores the label-wrapped sentence and restarts the
 * reveal. Each Update then adds a letter on a timer and, once the sentence is complete, counts
 * down m_TimeBeforeDisappearance before raising IsFinished. The start and end events set
 * m_IsShowing and ConversationIsFinished, which GameDialogueManager polls to decide whether to
 * continue or close.
 */
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    public Vector3 m_BigScale;
    public Vector3 m_SmallScale;

    public float m_NextLetterTime = 0.5f;
    public float m_TimeBeforeDisappearance = 1.0f;
    private float m_NextLetterTimer;
    private float m_DisappearanceTimer;

    /// <summary>
    /// Number of characters of m_DialogueText revealed so far, from 0 to its Length, and the length
    /// passed to Substring.
    /// </summary>
    private int m_LastLetterIndex;

    private string m_DialogueText = string.Empty;

    public AudioClip m_LetterSound;
    public AudioClip m_SentenceSound;

    private bool m_IsShowing;

    private UILabel m_Label;
    private CustomAudioSource m_AudioSource;
    private bool m_IsFinished;

    private bool m_ConversationIsFinished;

    public bool IsFinished
    {
        get { return m_IsFinished; }
    }

    /// <summary>
    /// Cleared only when a conversation starts, so it tells a finished conversation apart from a
    /// finished sentence.
    /// </summary>
    public bool ConversationIsFinished
    {
        get { return m_ConversationIsFinished; }
    }
	
    /// <summary>
    /// Awake runs before any Start, so Dialoguer is initialised before this and other components
    /// subscribe to its events in Start.
    /// </summary>
    void Awake()
    {
        Dialoguer.Initialize();
    }

    void OnDestroy()
    {
        RemoveDialoguerEvents();
    }

	// Use this for initialization
	void Start ()
    {
        AddDialoguerEvents();

        m_Label = GetComponent<UILabel>();
        m_AudioSource = GetComponent<CustomAudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(m_IsShowing)
        {
            // Taken before the index advances, so the label lags one frame behind: when the index
            // goes from 2 to 3, this frame still shows 2 letters.
            string displayedString = m_DialogueText.Substring(0, m_LastLetterIndex);

            // The timer is refilled only when a letter appears and a text phase does not reset it,
            // so the first letter of a sentence can appear on its first frame.
            m_NextLetterTimer -= Time.deltaTime;
            if(m_LastLetterIndex != m_DialogueText.Length)
            {
                if(m_NextLetterTimer <= 0.0f)
                {
                    // Example: with m_NextLetterTime 0.5, the last letter of a 4-letter sentence
                    // appears about 1.5 s after the first.
                    m_NextLetterTimer = m_NextLetterTime;
                    m_LastLetterIndex++;

                    if(m_AudioSource != null)
                    {
                        m_AudioSource.PlayOneShotOverride(m_LetterSound);
                    }
                }
            }
            else
            {
                m_DisappearanceTimer -= Time.deltaTime;
                if(m_DisappearanceTimer <= 0.0f)
                {
                    // This frame still writes the full sentence at the end of the block, and once
                    // m_IsShowing is false the label is no longer updated here.
                    m_DialogueText = string.Empty;
                    m_LastLetterIndex = 0;
                    m_IsShowing = false;
                    m_IsFinished = true;
                }
            }

            m_Label.text = displayedString;
        }
	}
    
    public void AddDialoguerEvents() 
    {
        Dialoguer.events.onStarted += OnStartedHandler;
        Dialoguer.events.onEnded += OnEndedHandler;
        Dialoguer.events.onInstantlyEnded += OnInstantlyEndedHandler;
        Dialoguer.events.onTextPhase += OnTextPhaseHandler;
        Dialoguer.events.onWindowClose += OnWindowCloseHandler;
    }
    
    // Remove Dialoguer events
    public void RemoveDialoguerEvents() 
    {
        Dialoguer.events.onStarted -= OnStartedHandler;
        Dialoguer.events.onEnded -= OnEndedHandler;
        Dialoguer.events.onInstantlyEnded -= OnInstantlyEndedHandler;
        Dialoguer.events.onTextPhase -= OnTextPhaseHandler;
        Dialoguer.events.onWindowClose -= OnWindowCloseHandler;
    }
    
    // When a dialogue starts
    private void OnStartedHandler() 
    {
        m_ConversationIsFinished = false;
        m_IsShowing = true;
    }

    // When a dialogue ends gracefully
    private void OnEndedHandler() 
    {
        // IsFinished is forced true so a poller treats the conversation as done even in the middle
        // of a sentence.
        m_ConversationIsFinished = true;
        m_LastLetterIndex = 0;
        m_IsShowing = false;
        m_IsFinished = true;
    }

    // When a dialogue ends instantly
    private void OnInstantlyEndedHandler() 
    {
        m_ConversationIsFinished = true;
        m_LastLetterIndex = 0;
        m_IsShowing = false;
        m_IsFinished = true;
    }

    // When a dialogue displays text.
    private void OnTextPhaseHandler(DialoguerTextData data) 
    {
        // Empty text phases are ignored, so they neither clear IsFinished nor restart the reveal.
        if(data.text != string.Empty)
        {
            m_DisappearanceTimer = m_TimeBeforeDisappearance;

            m_LastLetterIndex = 0;
            transform.localScale = m_SmallScale;
            // Text is wrapped before it is stored, so reveal indices count characters of the
            // wrapped string.
            m_DialogueText = m_Label.WrapText(data.text);
            m_IsFinished = false;
            m_IsShowing = true;

            if(m_AudioSource != null)
            {    
                m_AudioSource.PlayOneShot(m_SentenceSound);
            }
        }
    }

    // When a dialogue window is supposed to close
    private void OnWindowCloseHandler() 
    {
        // Text and IsFinished are left as they are, so a later start event reveals the stored text
        // again from its first letter.
        m_LastLetterIndex = 0;
        m_IsShowing = false;
    }

    /// <summary>
    /// On the next Update the label shows the whole sentence and the disappearance countdown
    /// begins.
    /// </summary>
    public void ShowAllDialogue()
    {
        m_LastLetterIndex = m_DialogueText.Length;
    }
}
