using UnityEngine;

public class IntroductionManager : MonoBehaviour
{
	private float m_Timer = 0.0f;
	public DialoguerDialogues m_IntroductionDialogue = DialoguerDialogues.None;
	private bool m_DialogueIsFinished = false;
	public float m_TimeBeforeStart = 2.0f;

	void Start ()
	{
		m_Timer = m_TimeBeforeStart;
	}

	void Update ()
	{
		// We need to use our own timer, because when the time is scaled down, the dialogues are also slowed down.
		// But we really want them to go at the same speed.
		if( m_Timer > 0.0f )
		{
			m_Timer -= Time.deltaTime;
			if( m_Timer <= 0.0f )
			{
				Dialoguer.StartDialogue( m_IntroductionDialogue );
			}
		}

		// While the current text is finished but the conversation is not, the next line is
		// advanced each frame; once the conversation ends the world map loads.
		if( GetComponent< DialogueManager >().IsFinished )
		{
			if( ! GetComponent< DialogueManager >().ConversationIsFinished )
			{
				Dialoguer.ContinueDialogue();
			}
			else
			{
				LoadingLevelManager.Instance.LoadLevel( "WorldMap" );
			}
		}
	}
}
