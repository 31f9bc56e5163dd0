/*
 * Remembers the last enemy that entered the trigger. While the switch is on, it kills that enemy
 * once, forgets it and turns the switch off, so each switch-on kills at most one enemy.
 */
using UnityEngine;

public class DestroySwitchStateHandler : SwitchStateHandler 
{
	private EnemyBounceAndFall m_EnemyBounceAndFall;

	private Switch m_Switch;

	private void Start()
	{
		m_Switch = GetComponent<Switch>();
	}

	public override void UpdateSwitchedOn()
	{
		if (null != m_EnemyBounceAndFall)
		{
			m_EnemyBounceAndFall.Kill();
			m_EnemyBounceAndFall = null;

			m_Switch.SwitchOff();
		}
	}

	private void OnTriggerEnter(Collider collider)
	{	
		if (collider.tag == "Enemy")
		{
			m_EnemyBounceAndFall = collider.GetComponent<EnemyBounceAndFall>();
		}
	}
}
