/*
 * When the player interacts, this remembers the input component of the interacting controller and
 * waits for the dialogue manager to report the conversation finished. It then runs a countdown on
 * frame time, disabling movement every frame. When the countdown expires it clears level progress
 * and unlocked abilities and loads the target scene asynchronously. StartVirtual must find the
 * DialogueManager before Update polls it.
 */
using UnityEngine;

public class SwitchSceneAfterDialogue : InteractiveObjectListener
{
	public string m_SceneToSwitchTo;
	public float m_DelayAfterDialogue;

	private float m_Countdown;

	private bool m_DialogueStarted;
	private DialogueManager m_DialogueManager;
	private MonoBehaviour m_Input;

	protected override void StartVirtual ()
	{
		m_DialogueManager = FindObjectOfType<DialogueManager> ();
	}
	
	protected override void OnPlayerInteractedVirtual (MonoBehaviour controller)
	{
		m_DialogueStarted = true;
		if (controller is RaycastCharacterController)
		{
			m_Input = ((RaycastCharacterController)controller).characterInput;
		}
		else
		{
			m_Input = ((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<NewSimpleCharacterInput> ();
		}
	}

	private void Update ()
	{
		if (m_DialogueStarted)
		{
			if (m_DialogueManager.ConversationIsFinished)
			{
				m_DialogueStarted = false;
				// The countdown only starts once the conversation ends. With a delay of zero or
				// less it still runs for a single frame, so the scene is always loaded.
				m_Countdown = Mathf.Max (m_DelayAfterDialogue, Mathf.Epsilon);
			}
		}

		if (m_Countdown > 0.0f)
		{
			// Movement is disabled again on every countdown frame, not once.
			if (m_Input is SimpleCharacterInput)
			{
				((SimpleCharacterInput)m_Input).EnableMovement (false);
			}
			else
			{
				((NewSimpleCharacterInput)m_Input).EnableMovement (false);
			}
			// For example, a 2 second delay at 0.02 per frame expires after 100 frames.
			m_Countdown -= FrameTimeManager.FrameTime;
			if (m_Countdown <= 0.0f)
			{
				// Level progress is erased only when a progression manager exists, but unlocked
				// abilities are reset either way.
				if (LevelProgressionManager.Instance != null)
				{
					LevelProgressionManager.Instance.EraseLevelProgresion ();
				}
				GameData.Instance.ResetUnlockedAbilities ();
				Application.LoadLevelAsync (m_SceneToSwitchTo);
			}
		}
	}
}
