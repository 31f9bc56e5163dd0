/*
 * Keeps a bridge between two MapWorlds closed or opening according to save data. If the last
 * unlocked world is one end and the other end is unlocked, the bridge waits until both worlds
 * report HasBeenUnlocked. It then plays OpenBridge with a sound. When that clip ends, it clears
 * the world-unlocking flag that MapWorld set on WorldMap.
 */
using UnityEngine;

public class WorldBridge : MonoBehaviour
{
	public AudioClip m_BridgeOpenSound;

	public MapWorld m_OriginWorld;
	public MapWorld m_DestinationWorld;

	private Animation m_BridgeAnimation;

	private bool m_WaitingForWorldUnlock;

	private bool m_OpeningBridge;

	private WorldMap m_WorldMap;

	private void Start()
	{
		m_BridgeAnimation = GetComponentInChildren<Animation>();
		ResetBridge();

		m_WorldMap = GameObject.Find("WorldMap").GetComponent<WorldMap>();
	}

	private void Update()
	{
		if ( m_WaitingForWorldUnlock && m_OriginWorld.HasBeenUnlocked && m_DestinationWorld.HasBeenUnlocked )
		{
			OpenBridge();
			m_WaitingForWorldUnlock = false;
		}

		if ( m_OpeningBridge && !m_BridgeAnimation.isPlaying )
		{
			m_WorldMap.SetUnlockingWorld(false);
		}
	}

	void ResetBridge()
	{
		int lastWorld = GameData.Instance.GetLastWorldUnlocked();
		if ( (lastWorld == m_OriginWorld.m_WorldNumber && GameData.Instance.IsWorldUnlocked(m_DestinationWorld.m_WorldNumber)) ||
		     (lastWorld == m_DestinationWorld.m_WorldNumber && GameData.Instance.IsWorldUnlocked(m_OriginWorld.m_WorldNumber)) )
		{
			m_WaitingForWorldUnlock = true;
			CloseBridge();
		}
		else if ( GameData.Instance.IsWorldUnlocked(m_OriginWorld.m_WorldNumber) && !GameData.Instance.IsWorldUnlocked(m_DestinationWorld.m_WorldNumber) )
		{
			// An open origin with a locked destination keeps the bridge shut; any other case
			// leaves the clip unplayed.
			CloseBridge();
		}
	}

	void CloseBridge()
	{
		// Speed 0 holds the OpenBridge clip at its first frame.
		m_BridgeAnimation[ "OpenBridge" ].speed = 0;
		m_BridgeAnimation.Play("OpenBridge");
	}

	void OpenBridge()
	{
		m_BridgeAnimation["OpenBridge"].speed = 1;
		m_BridgeAnimation.Play("OpenBridge");
		m_OpeningBridge = true;

		if ( audio != null && m_BridgeOpenSound != null )
		{
			audio.PlayOneShot( m_BridgeOpenSound, GameSettings.Instance.SFXVolume );
		}
	}
}
