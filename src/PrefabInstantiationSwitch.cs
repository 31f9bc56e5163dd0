/*
 * Forwards switch changes to a PrefabInstantiator, falling back to the one on the same object when
 * none is assigned. Three independent flags choose what switch-on does: spawn once, start timed
 * instantiation, or allow spawning, run in that order. Switch-off undoes the last two, and the
 * one-shot spawn has no off counterpart.
 */
using UnityEngine;

public class PrefabInstantiationSwitch : Switch 
{
	public PrefabInstantiator m_PrefabInstantiator;
	public bool m_SwitchControlsInstantiation;
	public bool m_SwitchInstantiatesNewObject;
	public bool m_SwitchControlsRateOfInstantiation;	
	
	protected override void DoStart()
	{
		if (m_PrefabInstantiator == null)
		{
			m_PrefabInstantiator = GetComponent<PrefabInstantiator>();
		}
	}
	
	protected override void DoSwitchOn()
	{
		if (m_SwitchInstantiatesNewObject)
		{
			m_PrefabInstantiator.SpawnNewPrefabs();		
		}
		
		if (m_SwitchControlsRateOfInstantiation)
		{
			m_PrefabInstantiator.StartInstantiation();
		}
		
		if (m_SwitchControlsInstantiation)
		{
			m_PrefabInstantiator.MustSpawnPrefabs(true);
		}
	}
	
	protected override void DoSwitchOff()
	{
		if (m_SwitchControlsRateOfInstantiation)
		{
			m_PrefabInstantiator.StopInstantiation();
		}
		
		if (m_SwitchControlsInstantiation)
		{
			m_PrefabInstantiator.MustSpawnPrefabs(false);
		}
	}
}
