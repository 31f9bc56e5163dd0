/*
 * Activates every listed GameObject on switch-on and deactivates them on switch-off.
 */
using UnityEngine;

public class ObjectSwitch : Switch
{
    public GameObject[] m_TriggeredObjects;
	/// <summary>
	/// Starts true, so the switch-off issued by Switch.Start really deactivates the objects, and a
	/// request for the current state is skipped.
	/// </summary>
	private bool m_AreObjectsActive = true;

    protected override void DoSwitchOn() 
    {       
		TriggerObjects(true);
    }

    protected override void DoSwitchOff()
    {
		TriggerObjects(false);
    }

    private void TriggerObjects(bool objectsTriggered)
    {
        if (m_AreObjectsActive != objectsTriggered)
        {
			foreach (GameObject platform in m_TriggeredObjects)
			{
				platform.SetActive(objectsTriggered);
			}
			
            m_AreObjectsActive = objectsTriggered;
        }       
    }
}
