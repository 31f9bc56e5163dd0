/*
 * Switching on enables cut-out on every listed FadeCutOutObject, and switching off disables it
 * again.
 */
using UnityEngine;

public class FadeCutOutSwitch : Switch
{
	public FadeCutOutObject[] m_FadeObjects;

	protected override void DoSwitchOn () 
	{
		foreach(FadeCutOutObject fadeObject in m_FadeObjects)
		{
			fadeObject.EnableCutOut(true);
		}
	}
	
	protected override void DoSwitchOff () 
	{
		foreach(FadeCutOutObject fadeObject in m_FadeObjects)
		{
			fadeObject.EnableCutOut(false);
		}
	}
}
