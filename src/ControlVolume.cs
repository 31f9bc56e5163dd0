/*
 * Sets the main camera's audio volume to each slider value it receives.
 */
using UnityEngine;

public class ControlVolume : MonoBehaviour {

	void OnSliderChange (float volume)
	{
		Camera.main.audio.volume = volume;
	}
}
