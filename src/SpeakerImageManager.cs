/*
 * Shows the current speaker's picture by setting a sprite's name to the name carried by each
 * Dialoguer text phase.
 */
using UnityEngine;

public class SpeakerImageManager : MonoBehaviour
{
    private UISprite m_Sprite;

	// Use this for initialization
	void Start ()
    {
        AddDialoguerEvents();

        m_Sprite = GetComponent<UISprite>();
	}

    void OnDestroy()
    {
        RemoveDialoguerEvents();
    }

    public void AddDialoguerEvents() 
    {
        Dialoguer.events.onTextPhase += OnTextPhaseHandler;
    }
    
    // Remove Dialoguer events
    private void RemoveDialoguerEvents() 
    {
        Dialoguer.events.onTextPhase -= OnTextPhaseHandler;
    }

    /// <summary>
    /// Runs for empty text phases too, unlike the text handler in DialogueManager.
    /// </summary>
    private void OnTextPhaseHandler(DialoguerTextData data) 
    {
        m_Sprite.spriteName = data.name;
    }
}
