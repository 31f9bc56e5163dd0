/*
 * Sets a group of platforms active or inactive from the switch. Switching off deactivates them all
 * at once. Switching on only marks a pending change that DoUpdate applies: all at once when
 * m_Delay is zero or less, otherwise one platform every m_Delay seconds in array order.
 */
using UnityEngine;

public class PlatformSwitch : Switch 
{
    public Platform[] m_TriggeredPlatforms;
    public float m_Delay;

    private float m_CountdownTimer;

    private bool m_TempArePlatformsActive;

	private bool m_PlatformsChanged;

    private int m_PlatformToActivate;

    private bool m_ArePlatformsActive = true;

    protected override void DoSwitchOn() 
    {       
		TriggerPlatforms(true);
    }

    protected override void DoSwitchOff()
    {
		TriggerPlatforms(false);
    }

	protected override void DoUpdate()
	{
		if (m_PlatformsChanged)
		{
			if (m_Delay <= 0.0f)
			{
				foreach (Platform platform in m_TriggeredPlatforms)
				{
					platform.IsActive = m_ArePlatformsActive;
				}

				m_PlatformsChanged = false;
			}
			else
			{	
				// The timer starts at 0, so the first platform comes on in the first frame; with a
				// delay of 0.5 and three platforms, they come on at about 0, 0.5 and 1.0 seconds.
				m_CountdownTimer -= RaycastCharacterController.FrameTime;

				if (m_CountdownTimer <= 0.0f)
				{
					m_CountdownTimer = m_Delay;

					m_TriggeredPlatforms[m_PlatformToActivate].IsActive = m_ArePlatformsActive;
					++m_PlatformToActivate;

					if (m_PlatformToActivate == m_TriggeredPlatforms.Length)
					{
						m_PlatformsChanged = false;
					}
				}
			}
		}
	}

    private void TriggerPlatforms(bool platformsTriggered)
    {
        if (m_ArePlatformsActive != platformsTriggered)
        {
			m_ArePlatformsActive = platformsTriggered;

			if (m_ArePlatformsActive)
			{
				m_PlatformsChanged = true;
				m_PlatformToActivate = 0;
				m_CountdownTimer = 0;
			}
			else
			{
				// If this runs mid-sequence, the pending flag stays set, so the remaining steps
				// keep writing false.
				foreach (Platform platform in m_TriggeredPlatforms)
				{
					platform.IsActive = m_ArePlatformsActive;
				}
			}
        }       
    }
}
