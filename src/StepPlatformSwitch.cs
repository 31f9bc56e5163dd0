/*
 * Each switch-on changes the step platform's step by m_StepAmount, and switching off does nothing.
 */
using UnityEngine;

public class StepPlatformSwitch : Switch
{
	public StepPlatform m_StepPlatform;
	public int m_StepAmount;

	protected override void DoSwitchOn()
    {
		m_StepPlatform.ChangeStep(m_StepAmount);
    }
}
