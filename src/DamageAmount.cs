using UnityEngine;

/// <summary>
/// Damage this object deals to the player on contact (spikes, enemies).
/// </summary>
public class DamageAmount : MonoBehaviour
{
	public int m_DamageAmount = 1;
	
	private void Start()
	{
		// Registered against each collider of this object, so collision code holding only the
		// collider can read the amount.
		ColliderObjectsManager colliderObjectsManager = ColliderObjectsManager.Instance;
		foreach(Collider objectCollider in GetComponents<Collider>())
		{
			colliderObjectsManager.RegisterComponent(objectCollider, this);
		}
	}
}
