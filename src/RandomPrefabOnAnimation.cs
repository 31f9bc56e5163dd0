/*
 * Starts the assigned random prefab instantiator when the inherited animation event fires.
 */
using UnityEngine;

public class RandomPrefabOnAnimation : EventOnAnimation
{
	public RandomPrefabInstantiator m_RandomPrefabInstantiator;
	
	protected override void DoEvent()
	{
		m_RandomPrefabInstantiator.StartInstantiation();
	}
}
