using UnityEngine;
using System.Collections;

public class Win : MonoBehaviour
{

	public GameObject gameobject;

	public GameObject fireworksEffects;

	public AudioClip win;
	
	private LevelProgressionManager m_LevelProgressionManager;
	
	public int m_WorldUnlocked = 1;
	public int m_LevelUnlocked = 1;

	private GameObject m_LevelSummary;
	
	private bool isFirstTime = true;
	
	void Start()
	{
		m_LevelProgressionManager = GameObject.FindObjectOfType<LevelProgressionManager>();
		// The scene needs an object named LevelSummary with ItemManager and WorldMapPopup
		// components.
		m_LevelSummary = GameObject.Find("LevelSummary");
	}
	
	void OnTriggerEnter(Collider other)
	{
		// isFirstTime makes only the first entry by the player count.
		if(isFirstTime && other.gameObject.tag == "Player")
		{
			fireworksEffects.SetActive(true);

			isFirstTime = false;

			gameObject.GetComponent<AudioSource>().PlayOneShot(win, GameSettings.Instance.SFXVolume);

			GameEvent gameEvent = new GameEvent();
			gameEvent.m_Type = GameEventType.e_FinishLineReached;
			EventManager.Instance.SendEvent(gameEvent);
			
			RaycastCharacterController player = other.GetComponent<RaycastCharacterController>();
			// The component player reaches the line with its hit box, a child of its controller.
			NewRaycastCharacterController newPlayer = other.GetComponentInParent<NewRaycastCharacterController>();
			// Fireworks, sound and the event happen for any player-tagged collider. Saving and the
			// return to the map need one of the two controllers.
			if(player || newPlayer)
			{
				if(player)
				{
					Animation[] animations = player.GetComponentsInChildren<Animation>();
					foreach(Animation anim in animations)
					{
						anim.CrossFade("fall");
					}
					other.GetComponent<SimpleCharacterInput>().isAllowtoRun = false;
					player.hasWon = true;
					player.Velocity = Vector2.zero;
				}
				else
				{
					// Its input keeps the last values read while isAllowtoRun is off, so the
					// movement is switched off instead, as a dialogue does.
					newPlayer.ComponentCache.RetrieveComponent<NewSimpleCharacterInput>().EnableMovement(false);
					newPlayer.StopMovement();
				}
				
				GameData.Instance.UnlockLevel(m_WorldUnlocked, m_LevelUnlocked);
				GameData.Instance.BeatCurrentLevel();
				
				Camera.main.GetComponent<MusicManager>().FadeInToAudioClip(null);
				
				m_LevelProgressionManager.SaveLevelProgression();
				GameData.Instance.SaveData(GameData.Instance.m_ProfileName);
				
				StartCoroutine(ReturnToMap());
			}
		}
	}
	
	/// <summary>
	/// Shows the level summary 3 s after the finish and loads WorldMap 3 s after that. Both waits
	/// use scaled time.
	/// </summary>
	private IEnumerator ReturnToMap()
	{
		// Wait 3 seconds before showing the level summary popup.
		yield return new WaitForSeconds(3.0f);
		m_LevelSummary.GetComponent<ItemManager>().ResetList();
		
		m_LevelSummary.GetComponent<WorldMapPopup>().SetOpen(true);
		
		//Wait 3 seconds before loading next scene
		yield return new WaitForSeconds(3.0f);
		LoadingLevelManager.Instance.LoadLevel("WorldMap");
	}
}
