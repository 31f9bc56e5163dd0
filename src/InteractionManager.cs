/*
 * Each frame, it forwards interact and stop-interaction input to the externally assigned
 * interactive object. Interact is checked first, and each request goes through only when the
 * object allows it.
 */
using UnityEngine;

public class InteractionManager : MonoBehaviour
{
	public InteractiveObject InteractiveObject { get; set; }
	
	private NewSimpleCharacterInput m_Input;
	private NewRaycastCharacterController m_Controller;
	
	private void Start()
	{
		m_Input = GetComponent<NewSimpleCharacterInput>();
		m_Controller = GetComponent<NewRaycastCharacterController>();
	}
	
	private void Update()
	{
		if(InteractiveObject != null)
		{
			if(m_Input.m_Interact && InteractiveObject.PlayerCanActiveInteract)
			{
				InteractiveObject.StartInteractionWithPlayer(m_Controller);
			}
			else if(m_Input.m_StopInteraction && InteractiveObject.PlayerCanStopInteraction)
			{
				InteractiveObject.StopInteractionWithPlayer(m_Controller);
			}
		}
	}
}
