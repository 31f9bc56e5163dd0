/*
 * Plays m_AudioClip once through this object's CustomAudioSource whenever the inherited animation
 * event fires.
 */
using UnityEngine;

public class SoundOnAnimation : EventOnAnimation
{
	public AudioClip m_AudioClip;
	private CustomAudioSource m_AudioSource;
	
	protected override void DoStart()
	{
		m_AudioSource = GetComponent<CustomAudioSource>();
	}
	
	protected override void DoEvent()
	{
		m_AudioSource.PlayOneShot(m_AudioClip);
	}
}
