/*
 * Enables the camera on the scene object named "GlowInTheDarkCamera" while switched on and
 * disables it while off. That object must exist when DoStart runs.
 */
using UnityEngine;

public class GlowInTheDarkCameraSwitch : Switch 
{
	private Camera m_MiniBossEyeCamera;

	protected override void DoStart()
	{
        m_MiniBossEyeCamera = GameObject.Find("GlowInTheDarkCamera").GetComponent<Camera>();
	}
	
	protected override void DoSwitchOn()
	{
        m_MiniBossEyeCamera.enabled = true;
	}
	
	protected override void DoSwitchOff()
	{
        m_MiniBossEyeCamera.enabled = false;
	}
}
