/*
 * Each time the component is enabled, it sets the controller's added velocity to the configured
 * vector, fetching the controller on first use.
 */
using UnityEngine;

public class InitialVelocity : MonoBehaviour
{
	public Vector2 m_InitialVelocity;
	
	private NewRaycastCharacterController m_Controller;
	
	private void OnEnable()
	{
		if(m_Controller == null)
		{
			Init();
		}
		
		m_Controller.AddedVelocity = m_InitialVelocity;
	}
	
	private void Init()
	{
		m_Controller = GetComponent<NewRaycastCharacterController>();
	}
}
