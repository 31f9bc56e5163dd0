/*
 * Switches on when a collider with the tag m_TagThatTriggersSwitch enters the trigger, and nothing
 * here switches it off.
 */
using UnityEngine;

public class EnterTriggerSwitch : MonoBehaviour
{
	private Switch m_Switch;

	public string m_TagThatTriggersSwitch;

	// Use this for initialization
	void Start () 
	{
		m_Switch = GetComponent<Switch>();
	}
	
	private void OnTriggerEnter (Collider collider) 
	{
		if (collider.CompareTag(m_TagThatTriggersSwitch))
		{
			m_Switch.SwitchOn();
		}
	}
}
