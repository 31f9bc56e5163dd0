/*
 * Marks ObjectActivator components as holding the player while this object's trigger overlaps
 * them. Only colliders on the "PrefabInstantiator" layer are considered, and the component is
 * looked up through ColliderObjectsManager, whose instance is fetched lazily on first use. On exit
 * the flag is cleared only if the two bounds no longer intersect.
 */
using UnityEngine;

public class ObjectActivatorManager : MonoBehaviour
{
    ColliderObjectsManager m_ColliderObjectsManager;
    ColliderObjectsManager ColliderObjectsManager
    {
        get
        {
            if (m_ColliderObjectsManager == null)
            {
                m_ColliderObjectsManager = ColliderObjectsManager.Instance;
            }
            return m_ColliderObjectsManager;
        }
    }
    Collider m_Collider;

    void Start()
    {
        // Cached for the bounds test in OnTriggerExit.
        m_Collider = collider;
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == LayerMask.NameToLayer("PrefabInstantiator"))
        {
            ObjectActivator checkpoint = ColliderObjectsManager.GetColliderComponent<ObjectActivator>(otherCollider);

            if (checkpoint != null)
            {
                checkpoint.SetPlayerInside(true);
            }
        }
    }
    
    void OnTriggerExit(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == LayerMask.NameToLayer("PrefabInstantiator"))
        {
            ObjectActivator checkpoint = ColliderObjectsManager.GetColliderComponent<ObjectActivator>(otherCollider);

            if (checkpoint != null)
            {
                // Make sure that overlapping checkpoints are both respected
                if (!m_Collider.bounds.Intersects(otherCollider.bounds))
                {
                    checkpoint.SetPlayerInside(false);
                }
            }
        }
    }
}
