/*
 * Adds periodic jumps on top of ledge-avoiding walking. The enemy keeps steering in
 * m_HorizontalDirection and waits m_IdleTime seconds. It then jumps if the jump would reach a wall
 * (when m_JumpsOnWalls is set) or would land on ground. A two-state machine holds the jump button
 * down until the enemy is grounded and not rising, and side-collision detection is suspended
 * during the jump.
 */
using UnityEngine;

public class JumpingEnemyInput : LedgeAvoidingEnemyInput
{
    private enum State
    {
        IDLE,
        JUMPING
    }

    private State m_JumpCurrentState = State.IDLE;

    public float m_IdleTime = 2;
    private float m_IdleTimer;

    public bool m_JumpsOnWalls = true;

    private float m_RunSpeed;
    private float m_JumpSpeed;

    protected override void DoStart()
    {
        // The speeds are read once at start, so later changes to these movement settings are not
        // picked up.
        m_RunSpeed = me.ComponentCache.RetrieveComponent<GroundMovement>().Movement.m_RunSpeed;
        m_JumpSpeed = me.ComponentCache.RetrieveComponent<AirMovement>().Jump.m_JumpVelocity;   
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();

        x = m_HorizontalDirection;

        switch (m_JumpCurrentState)
        {
            case State.IDLE:
                m_IdleTimer += FrameTimeManager.FrameTime;
                if (m_IdleTimer >= m_IdleTime)
                {
                    m_IdleTimer = 0;

                    // Horizontal jump distance is run speed times air time, and air time is 2·v/g.
                    // For example, run 4, jump 10 and gravity 20 give 4·2·10/20 = 4 units.
                    float calculatedJumpLength = m_RunSpeed * 2 * m_JumpSpeed / me.GravityStrength;
                    RaycastHit hit;
                    // The forward ray over the jump length is skipped when that length is not
                    // positive.
                    bool wallOrLedgeAhead = calculatedJumpLength > 0 && 
                                            Physics.Raycast(transform.position, transform.right * m_HorizontalDirection,
                                                            out hit, calculatedJumpLength, m_LayersToAvoid.value);

                    // The enemy jumps when a wall is ahead and wall jumps are allowed. It also
                    // jumps when the path is clear and a downward ray from the predicted landing
                    // spot finds ground within m_DownAvoidanceLength. Otherwise it idles for
                    // another m_IdleTime.
                    if ((wallOrLedgeAhead && m_JumpsOnWalls) || 
                        (!wallOrLedgeAhead && Physics.Raycast(transform.position + transform.right * m_HorizontalDirection * calculatedJumpLength, 
                                                            -transform.up, out hit, m_DownAvoidanceLength, m_LayersToAvoid.value)))
                    {
                        m_JumpCurrentState = State.JUMPING;
                        jumpButtonDown = true;
                        m_DetectSideCollision = false;
                    }
                }
                break;
            case State.JUMPING:
                // Because non-positive vertical velocity is also required, a frame that is still
                // grounded while rising does not end the jump.
                if (me.Grounded && me.Velocity.y <= 0)
                {
                    jumpButtonDown = false;
                    m_JumpCurrentState = State.IDLE;
                    m_IdleTimer = 0;
                    m_DetectSideCollision = true;
                }
                break;
            default:
                break;
        }
    }
}
