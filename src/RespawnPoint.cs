using UnityEngine;

/// <summary>
/// A checkpoint: a trigger the player passes through. The one passed last is where PlayerHealth
/// puts the player back after a death, and reaching a new one sends e_CheckpointReached (which
/// PrefabInstantiator listens to). A level starts the player inside its first RespawnPoint, so
/// that one is reached on the first frame and a death before the next one goes back to the start.
/// </summary>
public class RespawnPoint : MonoBehaviour
{
    /// <summary>
    /// The checkpoint the player passed last. The points of an earlier scene read null once they
    /// are destroyed, so each level starts with none.
    /// </summary>
    private static RespawnPoint s_CurrentRespawnPoint = null;

    private ColliderObjectsManager m_ColliderObjectsManager;
    private GameEvent m_CheckpointEvent;

    private void Start()
    {
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;

        m_CheckpointEvent = new GameEvent();
        m_CheckpointEvent.m_Type = GameEventType.e_CheckpointReached;
        m_CheckpointEvent.m_Data = new GameEventData();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Only a player hit box counts, so other colliders tagged Player do not move the
            // checkpoint. Going back through an earlier point makes it the current one again.
            HitBox playerHitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
            if (playerHitBox != null && s_CurrentRespawnPoint != this)
            {
                s_CurrentRespawnPoint = this;
                EventManager.Instance.SendEvent(m_CheckpointEvent);
            }
        }
    }

    /// <summary>
    /// Moves the player to the checkpoint passed last. With none reached yet the player is left
    /// where it is; the caller still resets it.
    /// </summary>
    public static void Respawn(NewRaycastCharacterController controller)
    {
        if (s_CurrentRespawnPoint != null)
        {
            controller.transform.position = s_CurrentRespawnPoint.transform.position;
        }
    }
}
