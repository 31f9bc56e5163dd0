/*
 * Sends each child PrefabInstantiator a respawn event with null data on every enable after the
 * first. The first enable comes before Start fills the list.
 */
using UnityEngine;

public class ResetInstantiatorsOnEnable : MonoBehaviour
{
	private PrefabInstantiator[] m_PrefabInstantiators;
	
	void OnEnable()
	{
		if(m_PrefabInstantiators != null)
		{
			foreach(PrefabInstantiator prefabInstantiator in m_PrefabInstantiators)
			{
				prefabInstantiator.ReceiveRespawnEvent(null);
			}
		}
	}
	
	void Start()
	{
		m_PrefabInstantiators = GetComponentsInChildren<PrefabInstantiator>();
	}
}
