/*
 * Shows a world on the map in one of three states chosen at start: locked, with the WorldUnlock
 * clip frozen at speed 0; just unlocked, with the clip played alongside particles and sound and
 * WorldMap told that a world unlock is running; or already open. HasBeenUnlocked turns true once
 * the unlock clip stops, and WorldBridge polls it.
 */
using UnityEngine;

public class MapWorld : MonoBehaviour
{
	public int m_WorldNumber;
	public GameObject m_WorldUnlockedParticles;
	public AudioClip m_WorldUnlockSound;

	private bool m_HasBeenUnlocked = false;
	public bool HasBeenUnlocked
	{
		get { return m_HasBeenUnlocked; }
	}

	private bool m_IsUnlocking;

	private WorldMap m_WorldMap;

	private void Start()
	{
		m_WorldMap = FindObjectOfType<WorldMap>();

		if ( GameData.Instance.IsLastWorldUnlocked( m_WorldNumber ) && !GameData.Instance.IsCurrentWorld( m_WorldNumber ) )
		{
			UnlockWorld();
		}
		else if ( !GameData.Instance.IsWorldUnlocked( m_WorldNumber ) )
		{
			LockWorld();
		}
		else
		{
			m_HasBeenUnlocked = true;
		}
	}

	private void Update()
	{
		if ( m_IsUnlocking && !animation.isPlaying )
		{
			m_HasBeenUnlocked = true;
		}
	}

	void UnlockWorld()
	{
		SetUnlocked( true );
		m_IsUnlocking = true;
		// WorldBridge clears this flag when its bridge animation ends; nothing here clears it.
		m_WorldMap.SetUnlockingWorld(true);

		if ( m_WorldUnlockedParticles != null )
		{
			Instantiate(m_WorldUnlockedParticles, transform.position, Quaternion.identity );
		}

		if ( m_WorldUnlockSound != null && audio != null )
		{
			audio.PlayOneShot( m_WorldUnlockSound, GameSettings.Instance.SFXVolume );
		}
	}

	void LockWorld()
	{
		SetUnlocked( false );
	}

	void SetUnlocked( bool isUnlocked )
	{
		if ( isUnlocked )
		{
			animation[ "WorldUnlock" ].speed = 1;
		}
		else
		{
			animation[ "WorldUnlock" ].speed = 0;
		}
		
		animation.Play( "WorldUnlock" );
	}
}
