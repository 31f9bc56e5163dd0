/*
 * Turns the switch's per-frame calls into edges: the on sound plays once when the handler first
 * sees the switch on, and the off sound plays once when it sees it off again.
 */
using UnityEngine;

public class SoundSwitchStateHandler : SwitchStateHandler 
{
	public AudioClip m_SwitchOnSound;
    public AudioClip m_SwitchOffSound;

	/// <summary>
	/// Starts false, which matches the off state Switch.Start sets, so no sound plays at startup.
	/// </summary>
	private bool m_SwitchedOn;
	private CustomAudioSource m_AudioSource;

	private void Start()
	{
		m_AudioSource = GetComponent<CustomAudioSource>();
	}

	public override void UpdateSwitchedOn()
	{
		if (!m_SwitchedOn)
		{
			m_SwitchedOn = true;
			
			m_AudioSource.PlayOneShot(m_SwitchOnSound);
		}
	}
	
	public override void UpdateSwitchedOff()
	{
		if (m_SwitchedOn)
		{
			m_SwitchedOn = false;
			
			m_AudioSource.PlayOneShot(m_SwitchOffSound);
		}
	}
}
