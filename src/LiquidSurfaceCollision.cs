/*
 * Spawns a pooled copy of m_ParticlePrefab at the position of each collider entering this trigger.
 * Start registers the prefab with the shared ObjectPool with a count of 5.
 */
using UnityEngine;

public class LiquidSurfaceCollision : MonoBehaviour
{
    public GameObject m_ParticlePrefab;

    private ObjectPool m_ObjectPool;

    private void Start()
    {
        m_ObjectPool = ObjectPool.Instance;
        m_ObjectPool.RegisterPrefab(m_ParticlePrefab, 5);
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        // Instantiate a cool particle!
        m_ObjectPool.Instantiate(m_ParticlePrefab, otherCollider.transform.position, Quaternion.identity);
    }
}
