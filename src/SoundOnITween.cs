/*
 * Plays m_EventSound through PlayOneShotOverride when the inherited tween event fires, and does
 * nothing if no CustomAudioSource exists.
 */
using UnityEngine;

public class SoundOnITween : EventOnITween
{
	public AudioClip m_EventSound;
	private CustomAudioSource m_AudioSource;

	protected override void DoStart()
	{
		m_AudioSource = GetComponent<CustomAudioSource>();
	}
	
	protected override void DoEvent()
	{
		if(m_AudioSource != null)
		{
			m_AudioSource.PlayOneShotOverride(m_EventSound);
		}
	}
}
