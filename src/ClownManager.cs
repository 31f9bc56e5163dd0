/*
 * Plays the scream clip once at start if one is set, then queues the Loop animation.
 */
using UnityEngine;

public class ClownManager : MonoBehaviour
{
	public AudioClip m_ScreamSound = null;

	void Start ()
	{
		if( audio != null && m_ScreamSound != null )
		{
			audio.PlayOneShot( m_ScreamSound, GameSettings.Instance.TempSFXVolume );
		}
	
		animation.PlayQueued( "Loop" );
	}
}
