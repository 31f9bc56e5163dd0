/*
 * Starts the fade on each listed FadeObject when switched on and ends it on each when switched
 * off.
 */
using UnityEngine;

public class FadeSwitch : Switch
{
    public FadeObject[] m_FadeObjects;

	protected override void DoSwitchOn () 
	{
        foreach(FadeObject fadeObject in m_FadeObjects)
        {
		    fadeObject.StartFade();       
        } 
	}
	
	protected override void DoSwitchOff () 
	{
        foreach(FadeObject fadeObject in m_FadeObjects)
        {
		    fadeObject.EndFade();
        }
	}
}
