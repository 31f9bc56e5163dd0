/*
 * Zeroes the Rigidbody velocity on each re-enable; the first enable comes before Start and does
 * nothing.
 */
using UnityEngine;

public class ResetVelocityOnEnable : MonoBehaviour
{
	private Rigidbody m_Rigidbody;
	
	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
	}
	
	void OnEnable()
	{
		if(m_Rigidbody != null)
		{
			m_Rigidbody.velocity = Vector3.zero;
		}
	}
}
