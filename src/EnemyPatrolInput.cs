/*
 * Walks an enemy back and forth between its start x and a point m_PatrolLength away in its initial
 * horizontal direction. It reverses through the base class whenever it passes the current target.
 */
using UnityEngine;

public class EnemyPatrolInput : EnemyBounceAndFallInput
{
    public float m_PatrolLength = 5.0f;
    private float m_StartX;
    private float m_FinalX;
    private bool m_MovingBack;

    protected override void DoStart()
    {
        m_StartX = transform.position.x;
        m_FinalX = m_StartX + m_HorizontalDirection * m_PatrolLength;
    }

    protected override void DoUpdate()
    {
        float xTarget = m_FinalX;
        if (m_MovingBack)
        {
            xTarget = m_StartX;
        }

        // The enemy has passed the target when the sign of x minus the target equals its
        // direction. For example, moving +1 toward 5, at x 5.1 the sign is +1, so it turns.
        if (m_HorizontalDirection == Mathf.Sign(transform.position.x - xTarget))
        {
            m_MovingBack = !m_MovingBack;
            SwitchHorizontalDirection();
        }
    }
}
