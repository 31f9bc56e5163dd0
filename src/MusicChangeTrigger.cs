/*
 * Registers this trigger volume with a player's music change manager and unregisters it when the
 * player leaves. Only player-tagged colliders count, and only when their hit box belongs to a
 * NewRaycastCharacterController that has such a manager. The manager is remembered so that
 * DisableMusicTrigger can unregister the trigger without an exit event.
 */
using UnityEngine;

public class MusicChangeTrigger : MonoBehaviour 
{
	private ColliderObjectsManager m_ColliderObjectsManager;
	public AudioClip m_MusicToPlay;
	
	private MusicChangeTriggerManager m_CurrentMusicManager;
	
	void Start()
	{
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HitBox playerHitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
			if(playerHitBox != null
            && playerHitBox.Hero is NewRaycastCharacterController)
			{
				MusicChangeTriggerManager musicManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<MusicChangeTriggerManager>();
				if(musicManager != null)
				{
					musicManager.EnterPotentialMusicTrigger(this);
					// Only the latest manager is kept, so a second player entering replaces the
					// first.
					m_CurrentMusicManager = musicManager;
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HitBox playerHitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
			if(playerHitBox != null
            && playerHitBox.Hero is NewRaycastCharacterController)
			{
				MusicChangeTriggerManager musicManager = ((NewRaycastCharacterController)playerHitBox.Hero).ComponentCache.RetrieveComponent<MusicChangeTriggerManager>();
				if(musicManager != null)
				{
					musicManager.ExitPotentialMusicTrigger(this);
					m_CurrentMusicManager = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when no manager is remembered. Clearing the field means a repeated call does
	/// not unregister twice.
	/// </summary>
	public void DisableMusicTrigger()
	{
		if(m_CurrentMusicManager != null)
		{
			m_CurrentMusicManager.ExitPotentialMusicTrigger(this);
			m_CurrentMusicManager = null;
		}
	}
}
