using UnityEngine;

/// <summary>
/// On init, registers its explosion prefab with the pool. On explode, spawns that prefab unrotated
/// at the projectile's position.
/// </summary>
public class ExplosiveProjectile : VehicleProjectile 
{
	public GameObject m_ExplosionPrefab;

	protected override void DoInit()
	{
		ObjectPool.Instance.RegisterPrefab(m_ExplosionPrefab, 10);
	}
	
	protected override void DoExplode(Collider collider)
	{
		ObjectPool.Instance.Instantiate(m_ExplosionPrefab, m_Transform.position, Quaternion.identity);
	}
}
