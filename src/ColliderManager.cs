using UnityEngine;

public class ColliderManager : MonoBehaviour
{
	Collider[] m_Colliders;
	
	void Start()
	{
		// Collected at Start, or on first use if that comes earlier; colliders added later are never toggled.
		m_Colliders = GetComponentsInChildren<Collider>();
	}
	
	public void EnableColliders(bool isEnabled)
	{
		if (m_Colliders == null)
			m_Colliders = GetComponentsInChildren<Collider>();
		foreach(Collider col in m_Colliders)
		{
			col.enabled = isEnabled;
		}
	}
}
