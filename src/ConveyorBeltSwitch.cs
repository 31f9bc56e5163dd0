/*
 * Drives groups of conveyor rollers and shows each group's travel direction with one of two arrow
 * lights. At start every light is turned off, then the sign of each group's first roller speed
 * picks which of that group's lights to show. Each off-to-on transition of the switch negates
 * every roller's speed and redraws the lights, while switching off changes nothing.
 * m_DirectionLights is indexed in parallel with m_RollerControlSetups, so it needs at least as
 * many entries.
 */
using UnityEngine;

public class ConveyorBeltSwitch : Switch
{
	public ConveyorBeltControlsSetUp[] m_RollerControlSetups;
	public GameObject[] m_DirectionLights;

	private Transform[] m_RollerControls;
	private Rotation rotation;
	private Transform light;

	protected override void DoStart()
	{
		turnOffLights();
		for (int i=0; i< m_RollerControlSetups.Length; i++)
		{
			rotation = m_RollerControlSetups[i].m_RollerControls[0].GetComponent<Rotation>();
			turnOnDirectionLight(rotation.m_RotationSpeed, m_DirectionLights[i]);
		}
	}

	protected override void DoSwitchOn()
	{
		SwitchRotation();
	}

	protected override void DoSwitchOff()
	{
	}
	
	protected override void DoUpdate() 
	{
	}

	private void turnOffLights()
	{
		foreach(GameObject lights in m_DirectionLights)
		{
			light = lights.transform.Find("World5_Arrow/PointLightLeft");
			light.gameObject.SetActive(false);	
			
			light = lights.transform.Find("World5_Arrow1/PointLightRight");
			light.gameObject.SetActive(false);	
		}

	}

	private void turnOnDirectionLight(float rotationValue, GameObject lights)
	{
		// A positive speed lights the left arrow, and zero or a negative speed lights the right
		// one.
		if(rotationValue > 0)
		{
			light =  lights.transform.Find("World5_Arrow/PointLightLeft");
			light.gameObject.SetActive(true);	
		}
		else
		{
			light =  lights.transform.Find("World5_Arrow1/PointLightRight");				
			light.gameObject.SetActive(true);	
		}
	}
	private void SwitchRotation()
	{
		turnOffLights();

		for (int i=0; i< m_RollerControlSetups.Length; i++)
		{
			foreach (Transform roller in m_RollerControlSetups[i].m_RollerControls) 
			{
				rotation = roller.GetComponent<Rotation>();
				rotation.m_RotationSpeed *= -1;
			}
			// The light follows the sign of the group's last roller after negation.
			turnOnDirectionLight(rotation.m_RotationSpeed, m_DirectionLights[i]);
		}
	}
}
