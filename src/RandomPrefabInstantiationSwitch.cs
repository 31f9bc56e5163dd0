/*
 * Starts a RandomPrefabInstantiator when switched on and stops it when switched off, using the one
 * on this object if none is assigned.
 */
using UnityEngine;

public class RandomPrefabInstantiationSwitch : Switch 
{
	public RandomPrefabInstantiator m_PrefabInstantiator;

	protected override void DoStart()
	{
		if (m_PrefabInstantiator == null)
		{
			m_PrefabInstantiator = GetComponent<RandomPrefabInstantiator>();
		}
	}
	
	protected override void DoSwitchOn()
	{
		m_PrefabInstantiator.StartInstantiation();
	}
	
	protected override void DoSwitchOff()
	{
		m_PrefabInstantiator.StopInstantiation();
	}
}
