/*
 * Keeps the sibling Switch on while an enemy is stunned. A stun event sets the timer and switches
 * on, and Update counts it down, switching off when it reaches zero. Damage, an aborted stun and
 * death clear the timer.
 */
using UnityEngine;

public class StunSwitch : EnemyStunListener
{
	public EnemyHealth m_EnemyHealth;
	public bool m_StaysOnAfterDeath;

	private float m_Timer;

	private Switch m_Switch;

	protected override void DoStart()
	{
		m_Switch = GetComponent<Switch>();

		if (m_EnemyHealth != null)
		{
			m_EnemyHealth.RegisterEnemyDamagedEvent(DamageEvent);
			m_EnemyHealth.RegisterEnemyKilledEvent(KillEvent);
		}
	}

	private void Update()
	{
		if (m_Timer > 0.0f)
		{
			m_Timer -= FrameTimeManager.FrameTime;

			if (m_Timer <= 0.0f)
			{
				m_Switch.SwitchOff();
			}
		}
	}

	protected override void DoStunEvent(float stunTime)
	{
		m_Timer = stunTime;
		m_Switch.SwitchOn();
	}

	protected override void DoAbortStunEvent()
	{
		m_Timer = 0.0f;
		m_Switch.SwitchOff();
	}

	private void DamageEvent()
	{
		m_Timer = 0.0f;
		m_Switch.SwitchOff();
	}

	private void KillEvent()
	{
		// Clearing the timer stops Update from switching off later, so m_StaysOnAfterDeath keeps
		// the switch on.
		m_Timer = 0.0f;

		if (!m_StaysOnAfterDeath)
		{
			m_Switch.SwitchOff();
		}
	}
}
