/*
 * Activates the listed platforms on any trigger enter and deactivates them on any trigger exit,
 * with no count of how many colliders are inside; Start deactivates them first.
 */
using UnityEngine;

public class PlatformActivationArea : MonoBehaviour {
	public Platform[] m_TriggeredPlatforms;
	/// <summary>
	/// Starting true lets the Start call actually apply false.
	/// </summary>
	private bool m_ArePlatformsActive = true;
	
	void Start () 
	{
		TriggerPlatforms(false);
	}
	
	private void OnTriggerEnter() 
	{		
		TriggerPlatforms(true);
	}
	
	void OnTriggerExit()
	{
		TriggerPlatforms(false);
	}
	
	private void TriggerPlatforms(bool platformsTriggered)
	{
		if (m_ArePlatformsActive != platformsTriggered)
		{
			foreach (Platform platform in m_TriggeredPlatforms)
			{
				platform.IsActive = platformsTriggered;
			}
			
			m_ArePlatformsActive = platformsTriggered;
		}	
	}
}
