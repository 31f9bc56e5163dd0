/*
 * Reports a jumping enemy's facing as the negated horizontal input direction. The value is
 * refreshed on each UpdateDirection call that finds a JumpingEnemy on this object, and the method
 * returns true.
 */
using UnityEngine;

public class JumpingEnemyDirectionChecker : DirectionChecker
{
    private JumpingEnemyInput input;

    void Start()
    {
        input = GetComponent<JumpingEnemyInput>();
        CurrentDirection = -(int) input.m_HorizontalDirection;
    }

    public override bool UpdateDirection(RaycastCharacterController character)
    {
        if (transform.GetComponent<JumpingEnemy>())
        {
            CurrentDirection = -(int) input.m_HorizontalDirection;
        }

        return true;
    }
}
