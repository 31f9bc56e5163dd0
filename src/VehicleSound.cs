/*
 * Swaps the looping idle and moving sounds as the vehicle's state changes, stopping the other
 * loop.
 */
using UnityEngine;

public class VehicleSound : MonoBehaviour {

	public AudioClip m_IdleSound;
	public AudioClip m_MovingSound;

	private CustomAudioSource m_AudioSource;

	void Start()
	{
		VehicleStateManager stateManager = GetComponent<VehicleStateManager>();
		stateManager.RegisterListener(UpdateStateEvent);

		m_AudioSource = GetComponent<CustomAudioSource>();
	}

	void UpdateStateEvent(VehicleState previousState, VehicleState currentState)
	{
		if(currentState == VehicleState.e_Idle)
		{
			m_AudioSource.Play(m_IdleSound, true);
			m_AudioSource.Stop(m_MovingSound);
		}
		else if(currentState == VehicleState.e_Moving)
		{
			m_AudioSource.Play(m_MovingSound, true);
			m_AudioSource.Stop(m_IdleSound);
		}
		else
		{
			m_AudioSource.Stop(m_MovingSound);
			m_AudioSource.Stop(m_IdleSound);
		}
	}

}
