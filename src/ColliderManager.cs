using UnityEngine;

public class ColliderManager : MonoBehaviour
{
	Collider[] m_Colliders;
	
	void Start()
	{
		// Collected once at Start; colliders added later are never toggled.
		m_Colliders = GetComponentsInChildren<Collider>();
	}
	
	public void EnableColliders(bool isEnabled)
	{
		foreach(Collider col in m_Colliders)
		{
			col.enabled = isEnabled;
		}
	}
}
