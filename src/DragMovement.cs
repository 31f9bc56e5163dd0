/*
 * Push and pull movement for an object next to the character. Entry takes the Draggable on the
 * facing side and works out the offset along transform.right at which the character should stand.
 * DoUpdate first eases the character to that offset, then keeps it there while copying the
 * character's horizontal velocity onto the object, setting the push, pull or idle state and sound.
 * The movement ends when the object asks for release, the character drifts too far from it,
 * push-pull input stops, a jump is held, the ground is lost or a stun starts.
 */
using UnityEngine;

public class DragMovement : BaseMovement
{
    [System.Serializable]
    public class DragDetails
    {
        public bool m_DragEnabled = false;
        public float m_DragSpeed = 3.0f;
        public float m_SetUpSpeed = 9.0f;
        public float m_DragOffset = 0.1f;
        public float m_ReleaseObjectDistance = 1.0f;
        public AudioClip m_PushSound;
        public AudioClip m_PullSound;
    }

    /// <summary>
    /// Remembers the last drag sound played so each push or pull sound plays once per change of
    /// direction.
    /// </summary>
    private enum DragSoundState
    {
        e_Idle,
        e_Pushing,
        e_Pulling,
        
    }

    public DragDetails m_DragDetails;
    private Draggable m_Draggable;
    /// <summary>
    /// Offsets are signed distances along transform.right from the object's centre to the
    /// character. m_DraggableSetUp is true while the character is still easing into place;
    /// m_ReleasingDraggable is set once the character is too far away and forces an exit.
    /// </summary>
    private float m_DraggableOffset;
    private float m_DraggableTargetOffsetX;
    private bool m_DraggableSetUp = false;
    private bool m_ReleasingDraggable = false;

    private DragSoundState m_CurrentDragSoundState;

    protected override bool DoCanEnterMovement()
    {
        // Entry needs a NewSimpleCharacterInput with m_PushPull held, no jump held, ground
        // contact, no stun, and a draggable on the side given by CurrentDirection (1 for right, -1
        // for left).
        return m_DragDetails.m_DragEnabled && !m_StateManager.IsStunned && m_Controller.ActuallyGrounded && !m_ReleasingDraggable && !m_Input.jumpButtonHeld &&
            m_Input is NewSimpleCharacterInput && ((NewSimpleCharacterInput)m_Input).m_PushPull &&
            ((m_Controller.CurrentDirection == 1 && m_CollisionManager.RightDraggable != null) || (m_Controller.CurrentDirection == -1 && m_CollisionManager.LeftDraggable != null));
    }

    protected override bool DoCanExitMovement()
    {
        return m_Draggable.ReleaseDraggable || m_ReleasingDraggable || m_Input.jumpButtonHeld || (m_Input is NewSimpleCharacterInput && !((NewSimpleCharacterInput)m_Input).m_PushPull) || !m_Controller.ActuallyGrounded
            || m_StateManager.IsStunned;
    }

    protected override void OnEnterMovement()
    {
        m_Draggable = (m_Controller.CurrentDirection == 1) ? m_CollisionManager.RightDraggable : m_CollisionManager.LeftDraggable;
        m_DraggableSetUp = true;
        m_ReleasingDraggable = false;

        m_DraggableOffset = Vector3.Dot(m_Transform.position - m_Draggable.transform.position, m_Transform.right);
        // The target is the nearest point of the object's bounds, projected onto transform.right.
        m_DraggableTargetOffsetX = Vector3.Dot(m_Draggable.collider.ClosestPointOnBounds(m_Transform.position) - m_Draggable.transform.position, m_Transform.right);

        // The target is moved away from that face by DraggableColliderLength plus m_DragOffset:
        // facing right, a face at -0.5 with a length of 0.3 and an offset of 0.1 gives a target of
        // -0.9.
        if (m_Controller.CurrentDirection == 1)
        {
            m_DraggableTargetOffsetX -= m_CollisionManager.DraggableColliderLength + m_DragDetails.m_DragOffset;
        }
        else
        {
            m_DraggableTargetOffsetX += m_CollisionManager.DraggableColliderLength + m_DragDetails.m_DragOffset;
        }

        m_SkillEvent.m_Type = GameEventType.e_PlayerDragObject;
    }

    protected override void OnExitMovement()
    {
        ReleaseDraggableObject();
        m_ReleasingDraggable = false;
    }

    /// <summary>
    /// Moves the character by changing its position directly: toward the target offset during
    /// set-up, or straight onto it afterwards so it moves with the object.
    /// </summary>
    protected override void DoUpdate()
    {
        Vector3 targetPosition = m_Transform.position;
        Vector3 dragPosition = m_Draggable.transform.position;

        m_DraggableOffset = Vector3.Dot(targetPosition - dragPosition, m_Transform.right);

        if(m_DraggableSetUp)
        {
            if(Mathf.Abs(m_DraggableOffset - m_DraggableTargetOffsetX) >= 0.01f)
            {
                // Lerp factor is m_SetUpSpeed * RealFrameTime; from -1.5 toward -0.9 with 9 and
                // 0.02 (t = 0.18) the offset becomes -1.392. Set-up ends and snaps once the gap is
                // under 0.01.
                float newOffset = Mathf.Lerp(m_DraggableOffset, m_DraggableTargetOffsetX, m_DragDetails.m_SetUpSpeed * m_Controller.RealFrameTime);
                targetPosition += (newOffset - m_DraggableOffset) * m_Transform.right;
                m_StateManager.State = CharacterState.WALKING;
            }
            else
            {
                m_DraggableSetUp = false;
                targetPosition += (m_DraggableTargetOffsetX - m_DraggableOffset) * m_Transform.right;
            }
        }
        else
        {
            targetPosition += (m_DraggableTargetOffsetX - m_DraggableOffset) * m_Transform.right;

            // Only the x of the object's velocity is replaced; its y is kept.
            Vector2 velocity = m_Draggable.Velocity;
            velocity.x = m_Controller.Velocity.x;
            m_Draggable.Velocity = velocity;

            if (m_Input.X == 0)
            {
                m_StateManager.State = CharacterState.PUSHING_IDLE;
                // Returning to idle clears the sound state, so the next push or pull plays its
                // sound again.
                m_CurrentDragSoundState = DragSoundState.e_Idle;
            }
            else if (Mathf.Sign(m_Input.X) == m_Controller.CurrentDirection)
            {
                m_StateManager.State = CharacterState.PUSHING;
                if (m_CurrentDragSoundState != DragSoundState.e_Pushing)
                {
                    m_AudioSource.PlayOneShot(m_DragDetails.m_PushSound);
                    m_CurrentDragSoundState = DragSoundState.e_Pushing;
                }
            }
            else if (Mathf.Sign(m_Input.X) == -m_Controller.CurrentDirection)
            {
                m_StateManager.State = CharacterState.PULLING;
                if (m_CurrentDragSoundState != DragSoundState.e_Pulling)
                {
                    m_AudioSource.PlayOneShot(m_DragDetails.m_PullSound);
                    m_CurrentDragSoundState = DragSoundState.e_Pulling;
                }
            }

            Vector3 draggableClosestPoint = m_Draggable.collider.ClosestPointOnBounds(m_Transform.position);

            // Distance to the nearest point of the object's bounds at or above
            // m_ReleaseObjectDistance (1.0) schedules an exit through DoCanExitMovement.
            if (Vector3.Distance(m_Transform.position, draggableClosestPoint) >= m_DragDetails.m_ReleaseObjectDistance)
            {
                m_ReleasingDraggable = true;
            }
        }

        // Don't move the character in the forbidden direction of the draggable
        if (m_Controller.Velocity.x == 0 || m_Draggable.m_HorizontalForbiddenDirection == 0 || Mathf.Sign(m_Controller.Velocity.x) != m_Draggable.m_HorizontalForbiddenDirection)
        {
            m_Controller.SetPosition(targetPosition);
        }
    }

    protected override void CalculateHorizontalVelocity()
    {
        // During set-up the horizontal velocity is not set here. After it, input sets the speed at
        // m_DragSpeed (3) per unit of input, or 0 when the input points toward the forbidden
        // direction, or when pulling while the side behind the character is blocked.
        if(!m_DraggableSetUp)
        {
            bool blocked = (m_Controller.CurrentDirection == 1 && m_CollisionManager.CollidesWithLeft) || (m_Controller.CurrentDirection == -1 && m_CollisionManager.CollidesWithRight);
            if (m_Draggable.m_HorizontalForbiddenDirection != 0 && Mathf.Sign(m_Input.X) == m_Draggable.m_HorizontalForbiddenDirection || blocked && m_Input.X != 0 && Mathf.Sign(m_Input.X) == -m_Controller.CurrentDirection)
            {
                m_Velocity.x = 0;
            }
            else
            {
                m_Velocity.x = m_Input.X * m_DragDetails.m_DragSpeed;
            }
        }
    }

    private void ReleaseDraggableObject()
    {
        // The object's horizontal velocity is zeroed before it is let go, so it does not keep the
        // last copied speed.
        if(m_Draggable != null)
        {
            Vector3 velocity = m_Draggable.Velocity;
            velocity.x = 0;
            m_Draggable.Velocity = velocity;

            m_Draggable = null;
        }
    }

    protected override void SideCollisionHandler()
    {
        // Mathf.Sign returns 1 for 0, so with zero velocity and facing right the side hit is still
        // passed through.
        if(Mathf.Sign(m_Velocity.x) == m_Controller.CurrentDirection)
        {
            m_Controller.PassThroughSides = true;
        }
    }
}
