/*
 * Health for a vehicle. It takes damage only while a driver controller is attached and no
 * invulnerability time remains, and it forwards stuns to the vehicle state manager. On death it
 * also kills the driver's health and hides the renderers and projectors. Disabling restores those
 * visuals, resets health and, when DisabledByPlayer is set, moves the controller back to its
 * start.
 */
using UnityEngine;

public class VehicleHealth : NewSimpleHealth {

	private VehicleStateManager m_StateManager;
	private Vehicle m_Vehicle;
	private Vector3 m_InitialPosition;
	private NewRaycastCharacterController m_Controller;

	protected override void DoStart ()
	{
		// Start position recorded for OnDisable.
		m_InitialPosition = transform.position;

		m_StateManager = GetComponentInParent<VehicleStateManager>();
		m_Vehicle = GetComponentInParent<Vehicle>();
		m_Controller = GetComponent<NewRaycastCharacterController>();
	}

	protected override void DoUpdate ()
	{
		// Keeps the event data pointed at the current driver controller.
		if(m_PlayerEventData.m_Player != m_Vehicle.Controller)
		{
			m_PlayerEventData.m_Player = m_Vehicle.Controller;
		}
	}

	protected override bool CanBeDamaged ()
	{
		return m_Vehicle.Controller != null && m_InvulnerableTimer <= 0.0f;
	}

	protected override void DoStun (bool isBurning)
	{
		m_StateManager.Stun(m_StunTime, m_StunDirection);
	}

	protected override void DoDie ()
	{
		if(DeathParticlesEnabled && m_PopParticlesPrefab != null)
		{
			ObjectPool.Instance.Instantiate(m_PopParticlesPrefab, m_Vehicle.transform.position, Quaternion.identity);
		}
		m_AudioSource.StopAllSounds();
		m_AudioSource.PlayOneShotOverride(m_PopSound);

		m_Vehicle.Controller.ComponentCache.RetrieveComponent<NewSimpleHealth>().ForceDie();

		foreach(Renderer r in m_Renderers)
		{
			r.enabled = false;
		}
		foreach(Projector p in m_Projectors)
		{
			p.enabled = false;
		}
	}

	void OnDisable()
	{
		if(m_Controller != null && m_Vehicle.DisabledByPlayer)
		{
			m_Controller.SetPosition(m_InitialPosition);
		}

		if(m_Projectors != null)
		{
			foreach(Projector p in m_Projectors)
			{
				p.enabled = true;
			}
		}
		if(m_Renderers != null)
		{
			foreach(Renderer r in m_Renderers)
			{
				r.enabled = true;
			}
		}

		ResetHealth();
	}

}
