/*
 * Starts m_EmissionSound, looping if m_Looping is set, when particle emission begins, and stops
 * that clip when emission ends.
 */
using UnityEngine;

public class SoundOnParticleEmission : EventOnParticleEmission
{
	public AudioClip m_EmissionSound;
	public bool m_Looping;
	private CustomAudioSource m_AudioSource;

	protected override void DoStart()
	{
		m_AudioSource = GetComponent<CustomAudioSource>();
	}
	
	protected override void DoStartEvent()
	{
		m_AudioSource.Play(m_EmissionSound, m_Looping);
	}
	
	protected override void DoEndEvent()
	{
		m_AudioSource.Stop(m_EmissionSound);
	}
}
