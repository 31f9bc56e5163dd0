/*
 * Tracks a quest through dialogue global booleans. Start clears every flag, then listens for
 * item-collected and player-interaction events. When either event names an object in
 * m_QuestObjects, the flag at the same index is set true.
 */
using UnityEngine;

public abstract class QuestObject : MonoBehaviour, IQuestObject
{
}

public class Quest : MonoBehaviour
{
	public QuestObject[] m_QuestObjects;
	/// <summary>
	/// Entry i is the flag for m_QuestObjects[i], so this array needs at least as many entries.
	/// </summary>
	public int[] m_QuestDialogueVariableIDs;
	/// <summary>
	/// These flags are only cleared here and are never set.
	/// </summary>
	public int[] m_QuestMiscIDs;
	
	void Start()
	{
		ResetQuest();

		EventManager.Instance.RegisterListener(GameEventType.e_ItemCollected, ReceiveQuestObjectAcquired);
		EventManager.Instance.RegisterListener(GameEventType.e_PlayerInteracted, ReceiveQuestObjectInteracted);
	}

	public void ReceiveQuestObjectAcquired(GameEventData eventData)
	{
		QuestObject questObject = ((CollectableEventData)eventData).m_Collectable;
		CheckQuestObject(questObject);
	}

	public void ReceiveQuestObjectInteracted(GameEventData eventData)
	{
		QuestObject questObject = ((InteractionEventData)eventData).m_InteractiveObject;
		CheckQuestObject(questObject);
	}
	
	private void CheckQuestObject(QuestObject questObject)
	{
		// Only the first match is used, so a duplicate object later in the array never sets its
		// flag.
		for(int i=0; i < m_QuestObjects.Length; ++i)
		{
			if(questObject == m_QuestObjects[i])
			{
				Dialoguer.SetGlobalBoolean(m_QuestDialogueVariableIDs[i], true);
				break;
			}
		}
	}
	
	private void ResetQuest()
	{
		for(int i=0; i < m_QuestObjects.Length; ++i)
		{
			Dialoguer.SetGlobalBoolean(m_QuestDialogueVariableIDs[i], false);
		}
		
		for(int i=0; i < m_QuestMiscIDs.Length; ++i)
		{
			Dialoguer.SetGlobalBoolean(m_QuestMiscIDs[i], false);
		}
	}
}
