/*
 * Spawns a pooled particle prefab at the player's position each time the player collides with this
 * object from above. Start subscribes to PlayerCollisionManager and registers the prefab with the
 * ObjectPool, passing 5.
 */
using UnityEngine;

public class PlayerCollisionParticleEffect : MonoBehaviour {

    public GameObject m_ParticlePrefab;

    private ObjectPool m_ObjectPool;

	private void Start () {
        PlayerCollisionManager collisionManager = GetComponent<PlayerCollisionManager>();
        collisionManager.RegisterPlayerAboveCollisionListener(PlayerCollisionEvent);

        m_ObjectPool = ObjectPool.Instance;
        m_ObjectPool.RegisterPrefab(m_ParticlePrefab, 5);
	}

    private void PlayerCollisionEvent(HitBox playerHitBox)
    {
        m_ObjectPool.Instantiate(m_ParticlePrefab, playerHitBox.transform.position, Quaternion.identity);
    }
}
