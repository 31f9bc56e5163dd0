/*
 * Starts the manager's iTweens on switch-on and stops them on switch-off only when
 * m_StopITweenOnSwitchOff is set; m_ResetOnSwitchOff is passed to both calls.
 */
using UnityEngine;

public class TweenEventSwitch : Switch 
{
	public bool m_StopITweenOnSwitchOff;
	public bool m_ResetOnSwitchOff;
	
	public iTweenManager m_Manager;

	protected override void DoSwitchOn()
	{
		m_Manager.StartITweens(m_ResetOnSwitchOff);
	}
	
	protected override void DoSwitchOff()
	{
		if (m_StopITweenOnSwitchOff)
		{
			m_Manager.StopITweens(m_ResetOnSwitchOff);
		}
	}
}
