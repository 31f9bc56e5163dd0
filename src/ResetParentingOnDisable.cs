/*
 * When the LifeTime on this object or a parent reports death, moves the object back under the
 * parent it had in Awake, then kills that LifeTime.
 */
using UnityEngine;

public class ResetParentingOnDisable : MonoBehaviour 
{
	Transform m_Parent;
	LifeTime m_LifeTime;
	
	private void DeathEvent()
	{
		transform.parent = m_Parent;
		m_LifeTime.Kill();
	}
	
	private void Awake() 
	{
		m_Parent = transform.parent;
		m_LifeTime = GetComponent<LifeTime>();
		
		if(m_LifeTime == null)
		{
			m_LifeTime = GetComponentInParent<LifeTime>();
		}
		
		if(m_LifeTime != null)
		{
			m_LifeTime.RegisterDeathEventListener(DeathEvent);
		}
	}
}
