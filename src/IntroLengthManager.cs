/*
 * Counts the duration down by frame time and, once it reaches zero, resets time scale and loads
 * WorldMap.
 */
using UnityEngine;

public class IntroLengthManager : MonoBehaviour
{
	public float m_IntroductionDuration = 2.0f;

	void Update ()
	{
		m_IntroductionDuration -= Time.deltaTime;
		if( m_IntroductionDuration <= 0.0f )
		{
			Time.timeScale = 1.0f;
			LoadingLevelManager.Instance.LoadLevel( "WorldMap" );
		}
	}
}
