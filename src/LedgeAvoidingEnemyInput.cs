/*
 * Turns a walking enemy around at ledges. While at least one foot is grounded, it checks
 * m_AvoidanceLength ahead for blocking geometry. If the way is open it casts down from that point,
 * and when no ground is found below it calls SwitchHorizontalDirection.
 */
using UnityEngine;

public class LedgeAvoidingEnemyInput : EnemyBounceAndFallInput
{
    public LayerMask m_LayersToAvoid;

    public float m_AvoidanceLength = 1.0f;
    public float m_DownAvoidanceLength = 1.0f;

    private bool m_PreviousOnEdge;

    protected override void DoUpdate()
    {
        if (me.NumberOfGroundedFeet > 0)
        {
            // RaycastAll is used so hits on the enemy's own child colliders can be skipped instead
            // of hiding a real obstacle.
            RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.right * m_HorizontalDirection, m_AvoidanceLength, m_LayersToAvoid.value);

            bool collides = false;
            foreach (RaycastHit hit in hits)
            {
                if (!collides && !me.CheckIfColliderIsChild(hit.collider))
                {
                    collides = true;
                }
            }

            // When an obstacle is directly ahead, the ledge test is skipped and no turn happens
            // here.
            if (!collides)
            {
                hits = Physics.RaycastAll(transform.position + transform.right * m_HorizontalDirection * m_AvoidanceLength, -transform.up, 
                                                        m_DownAvoidanceLength, m_LayersToAvoid.value);

                bool collidesFront = false;
                foreach (RaycastHit hit in hits)
                {
                    // Player colliders do not count as ground, so a player standing beyond the
                    // edge does not keep the enemy walking off it.
                    if (!collidesFront && !me.CheckIfColliderIsChild(hit.collider) && !hit.collider.CompareTag("Player"))
                    {
                        collidesFront = true;
                    }
                }

                if (!collidesFront)
                {
                    SwitchHorizontalDirection();
                }
            }
        }
    }
}
