/*
 * While Jump is held, time runs at m_IncreasedSpeed; otherwise it runs at 1. This overwrites
 * timeScale every frame.
 */
using UnityEngine;

public class SpeedManager : MonoBehaviour
{
	public float m_IncreasedSpeed = 3.0f;

	void Update ()
	{
		if( InputManager.Instance.GetButton("Jump") )
		{
			Time.timeScale = m_IncreasedSpeed;
		}
		else
		{
			Time.timeScale = 1.0f;
		}
	}
}
