/*
 * Moves a pushable object through its own character controller. Each frame it passes the velocity
 * set by whoever drags it into Move, then reads back the velocity the controller allowed. A drag
 * sound and dust particles run while horizontal speed is above a threshold and the object is not
 * moving into a blocked side. LateUpdate records which side a wall blocks and raises
 * ReleaseDraggable whenever the object is not grounded. StopMovement lets outside code freeze or
 * unfreeze horizontal motion through the same forbidden-direction value.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{
    // This is -1 or 1 depending on which directions the draggable can't go to because of a wall next to it
    public float m_HorizontalForbiddenDirection;
    public AudioClip m_DragSound;
    public ParticleEmitter m_Particles;

    public float m_HorizontalSpeedSoundThreshold = 0.3f;

    NewRaycastCharacterController m_Controller;
    CustomAudioSource m_AudioSource;
    CollisionManager m_CollisionManager;
    Vector2 m_Velocity;

    public bool ReleaseDraggable { get; protected set; }

    public Vector2 Velocity
    {
        get { return m_Velocity; }
        set { m_Velocity = value; }
    }

    void Start()
    {
        m_Controller = GetComponent<NewRaycastCharacterController>();
        m_AudioSource = GetComponent<CustomAudioSource>();
        m_CollisionManager = GetComponent<CollisionManager>();

        ColliderObjectsManager.Instance.RegisterComponent(collider, this);
    }

    void Update()
    {
        m_Controller.Move(m_Velocity);
        // Reading the controller's velocity back lets collisions and gravity shape the input for
        // the next frame.
        m_Velocity = m_Controller.Velocity;

        if (Mathf.Abs(m_Velocity.x) > m_HorizontalSpeedSoundThreshold)
        {
            // Motion into the blocked side stays silent. For example, velocity.x 0.5 with
            // forbidden direction 1 plays nothing, while -0.5 plays the drag sound.
            if (Mathf.Sign(m_Velocity.x) != m_HorizontalForbiddenDirection)
            {
                m_AudioSource.Play(m_DragSound, true);

                if (m_Particles != null)
                {
                    m_Particles.emit = true;

                    Vector3 localPosition = m_Particles.transform.localPosition;
                    // The particles are mirrored to the trailing side, so moving right puts them
                    // at negative local x.
                    if (m_Velocity.x > 0)
                    {
                        localPosition.x = -Mathf.Abs(localPosition.x);
                    }
                    else
                    {
                        localPosition.x = Mathf.Abs(localPosition.x);
                    }
                    m_Particles.transform.localPosition = localPosition;
                }
            }
        }
        else
        {
            m_AudioSource.Stop(m_DragSound);

            if (m_Particles != null)
            {
                m_Particles.emit = false;
            }
        }
    }

    void LateUpdate()
    {
        if (m_Controller.HasHitSides)
        {
            // Only a wall counts here: a side contact that has a player assigned is the pusher and
            // forbids nothing. The right side is checked before the left.
            if (m_CollisionManager.CollidesWithRight && m_CollisionManager.RightPlayer == null)
            {
                m_HorizontalForbiddenDirection = 1f;
            }
            else if (m_CollisionManager.CollidesWithLeft && m_CollisionManager.LeftPlayer == null)
            {
                m_HorizontalForbiddenDirection = -1f;
            }
        }
        else if (m_HorizontalForbiddenDirection != 0f)
        {
            // The block is lifted once the object moves away from the wall, for example forbidden
            // 1 and velocity.x -0.2. A velocity of exactly zero leaves the block in place.
            if (m_Controller.Velocity.x != 0f)
            {
                if (Mathf.Sign(m_Controller.Velocity.x) != m_HorizontalForbiddenDirection)
                {
                    m_HorizontalForbiddenDirection = 0f;
                }
            }
        }

        if (!m_Controller.Grounded)
        {
            ReleaseDraggable = true;
        }
        else
        {
            ReleaseDraggable = false;
        }
    }

    public void StopMovement(bool isMovementStopped)
    {
        if (!isMovementStopped)
        {
            m_HorizontalForbiddenDirection = 0f;
        }
        else
        {
            // Freezing marks the current direction of travel as forbidden and zeroes horizontal
            // speed. Unity's Mathf.Sign returns 1 for 0, so freezing at rest forbids the right
            // side.
            m_HorizontalForbiddenDirection = Mathf.Sign(m_Velocity.x);
            m_Velocity.x = 0f;
        }
    }
}
