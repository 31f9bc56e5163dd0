using UnityEngine;

/// <summary>
/// Sits on the parent of a Collectable that moves or bounces (e.g. a coin dropped by an enemy).
/// It notes when the player touches the parent, so the Collectable below it is collected even when
/// the player meets the moving parent rather than the item's own trigger. The Collectable reads
/// both fields every Update and disables this object once collected.
/// </summary>
public class CollectableParent : MonoBehaviour
{
    /// <summary>
    /// Whether the player is touching the parent right now
    /// </summary>
    [HideInInspector]
    public bool m_CollidesWithPlayer = false;

    /// <summary>
    /// The hit box of the player touching the parent. It is kept after the player leaves, but the
    /// Collectable needs both fields, so collecting stops.
    /// </summary>
    [HideInInspector]
    public HitBox m_PlayerHitBox = null;

    private ColliderObjectsManager m_ColliderObjectsManager;

    /// <summary>
    /// Clears contact state so a pooled parent that is reused does not collect with a hit box left
    /// from before it was disabled.
    /// </summary>
    private void OnEnable()
    {
        m_CollidesWithPlayer = false;
        m_PlayerHitBox = null;
    }

    private void Start()
    {
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
    }

    // Trigger messages of the child's collider reach this object as well when the rigidbody is here.
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Without the manager no hit box is found, so the parent never reports the player.
            if (m_ColliderObjectsManager != null)
            {
                m_PlayerHitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
                if (m_PlayerHitBox != null)
                {
                    m_CollidesWithPlayer = true;
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            m_CollidesWithPlayer = false;
        }
    }
}
