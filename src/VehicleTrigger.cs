/*
 * Hides the managed vehicle at start. While a non-vehicle player hitbox overlaps the trigger, it
 * flags the hero's ControllerStateManager as inside a vehicle trigger and points the hero's
 * VehicleMovement at this vehicle; leaving the trigger clears both.
 */
using UnityEngine;


/// <summary>
/// Player trigger for entering a vehicle
/// </summary>
public class VehicleTrigger : MonoBehaviour
{
	public Vehicle m_ManagedVehicle = null;
	
	private GameObject m_VehicleObject = null;
	private ColliderObjectsManager m_ColliderObjectsManager;
	
	/// <summary>
	/// Taken once at Start; both trigger handlers scale relative to it, so repeated entries never
	/// compound the growth.
	/// </summary>
	private Vector3 m_InitialScale;
	
	// Initialization
	void Start()
	{
		m_ColliderObjectsManager = ColliderObjectsManager.Instance;
		
		m_VehicleObject = m_ManagedVehicle.gameObject;
		m_VehicleObject.SetActive(false);
		
		m_InitialScale = transform.localScale;
	}
	
	// Trigger
	void OnTriggerEnter(Collider otherCollider)
	{
		if ( otherCollider.CompareTag("Player") )
		{
			// The manager instance may not exist yet when Start runs, so it is fetched again here.
			if ( m_ColliderObjectsManager == null )
			{
				m_ColliderObjectsManager = ColliderObjectsManager.Instance;
			}
			
			if ( m_ColliderObjectsManager != null )
			{
				HitBox hit = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider);
				
				// Hitboxes marked as vehicle hitboxes are skipped.
				if ( hit != null && !hit.m_VehicleHitBox )
				{
					MonoBehaviour hero = hit.Hero;
					if ( hero != null && hero is NewRaycastCharacterController )
					{
						(hero as NewRaycastCharacterController).ComponentCache.RetrieveComponent<ControllerStateManager>().IsInsideVehicleTrigger = true;
						(hero as NewRaycastCharacterController).ComponentCache.RetrieveComponent<VehicleMovement>().Vehicle = m_ManagedVehicle;
						
						// The trigger grows by 1% while the player is inside, so a scale of (2, 2,
						// 2) becomes (2.02, 2.02, 2.02), and it returns to m_InitialScale on exit.
						transform.localScale = m_InitialScale * 1.01f;
					}
				}
			}
		}
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if ( otherCollider.CompareTag("Player") )
		{
			if ( m_ColliderObjectsManager == null )
			{
				m_ColliderObjectsManager = ColliderObjectsManager.Instance;
			}
			
			if ( m_ColliderObjectsManager != null )
			{
				HitBox hit = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider);
				
				if ( hit != null && !hit.m_VehicleHitBox )
				{
					MonoBehaviour hero = m_ColliderObjectsManager.GetColliderComponent<HitBox>(otherCollider).Hero;
					if ( hero != null && hero is NewRaycastCharacterController )
					{
						(hero as NewRaycastCharacterController).ComponentCache.RetrieveComponent<ControllerStateManager>().IsInsideVehicleTrigger = false;
						(hero as NewRaycastCharacterController).ComponentCache.RetrieveComponent<VehicleMovement>().Vehicle = null;
						
						transform.localScale = m_InitialScale;
					}
				}
			}
		}
	}
}
