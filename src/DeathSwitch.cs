/*
 * Mirrors an enemy's life on the sibling Switch: a kill turns it on and a respawn turns it off, or
 * the reverse when m_SwitchOnOnDeath is false. With no EnemyHealth assigned, nothing is registered
 * and this component never drives the switch.
 */
using UnityEngine;

public class DeathSwitch : MonoBehaviour
{
    public EnemyHealth m_EnemyHealth;

	private Switch m_Switch;

	public bool m_SwitchOnOnDeath = true;
		
	// Use this for initialization
	void Start () 
    {
		m_Switch = GetComponent<Switch>();

        if (m_EnemyHealth != null)
        {
            m_EnemyHealth.RegisterEnemyRespawnedEvent(RespawnEvent);
            m_EnemyHealth.RegisterEnemyKilledEvent(KillEvent);
        }
	}
	
	private void RespawnEvent()
	{
		if (m_SwitchOnOnDeath)
		{
			m_Switch.SwitchOff();
		}
		else 
		{
			m_Switch.SwitchOn();
		}
	}

	private void KillEvent()
	{
		if (m_SwitchOnOnDeath)
		{
			m_Switch.SwitchOn();
		}
		else 
		{
			m_Switch.SwitchOff();
		}	
	}
}
