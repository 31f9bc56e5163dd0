/*
 * Each time the inherited tween event fires, spawns m_Prefab from the object pool at
 * m_SpawnPoint's position with no rotation.
 */
using UnityEngine;

public class ObjectInstanciateOnITween : EventOnITween
{
	public GameObject m_Prefab;
	public Transform m_SpawnPoint;
	private ObjectPool m_ObjectPool;
	
	protected override void DoStart()
	{
		m_ObjectPool = ObjectPool.Instance;
	}
	
	protected override void DoEvent()
	{
		m_ObjectPool.Instantiate(m_Prefab, m_SpawnPoint.position, Quaternion.identity);
	}
}
