/*
 * Each frame, calls DoAction on every active platform that CollisionManager reports touching the
 * head, feet, left or right side. One shared RaycastCollider is passed to each call, and its
 * direction is rewritten before every call. Feet platforms on the "climbable" layer act only while
 * climbing. Leaving a ladder or rope between frames clears the climb block timer.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
    RaycastCollider m_RaycastCollider;

    CollisionManager m_CollisionManager;
    NewRaycastCharacterController m_Controller;
    ControllerStateManager m_StateManager;
    Platform m_PreviousLadder;
    Platform m_PreviousRope;

    void Start()
    {
        // Reused for every DoAction call. Only its direction changes, so each callee sees the
        // direction that was set for its own call.
        m_RaycastCollider = new RaycastCollider();
        m_RaycastCollider.transform = transform;
        m_CollisionManager = GetComponent<CollisionManager>();
        m_Controller = GetComponent<NewRaycastCharacterController>();
        m_StateManager = GetComponent<ControllerStateManager>();
    }

    void Update()
    {
        if (m_CollisionManager.HeadPlatform != null && m_CollisionManager.HeadPlatform.gameObject.activeInHierarchy)
        {
            m_RaycastCollider.direction = RC_Direction.UP;
            m_CollisionManager.HeadPlatform.DoAction(m_RaycastCollider, m_Controller);
        }

        if (m_CollisionManager.FeetPlatform != null && m_CollisionManager.FeetPlatform.gameObject.activeInHierarchy)
        {
            m_RaycastCollider.direction = RC_Direction.DOWN;
            // && binds tighter than ||, so the feet platform acts when the state manager exists
            // and reports climbing, or when its layer is not "climbable".
            if (m_StateManager != null && m_StateManager.IsClimbing || m_CollisionManager.FeetPlatform.gameObject.layer != LayerMask.NameToLayer("climbable"))
            {
                m_CollisionManager.FeetPlatform.DoAction(m_RaycastCollider, m_Controller);
            }
        }

        if (m_CollisionManager.LeftPlatform != null && m_CollisionManager.LeftPlatform.gameObject.activeInHierarchy)
        {
            m_RaycastCollider.direction = RC_Direction.LEFT;
            m_CollisionManager.LeftPlatform.DoAction(m_RaycastCollider, m_Controller);
        }

        if (m_CollisionManager.RightPlatform != null && m_CollisionManager.RightPlatform.gameObject.activeInHierarchy)
        {
            m_RaycastCollider.direction = RC_Direction.RIGHT;
            m_CollisionManager.RightPlatform.DoAction(m_RaycastCollider, m_Controller);
        }

        // If we left a ladder/rope, we can climb from standing again
        if (m_PreviousLadder != null && m_CollisionManager.Ladder == null || m_PreviousRope != null && m_CollisionManager.Rope == null)
        {
            if (m_StateManager != null) m_StateManager.ClimbBlockTimer = 0f;
        }
        // Stored after the check so that the next frame compares against this frame's contacts.
        m_PreviousLadder = m_CollisionManager.Ladder;
        m_PreviousRope = m_CollisionManager.Rope;
    }
}
