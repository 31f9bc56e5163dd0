/*
 * Falling platform linked to a BreakableWall on the same object: it becomes active on enable,
 * deactivates once the wall is broken, and breaks the wall itself once the fall begins.
 */
using UnityEngine;

public class BreakablePlatform : FallingPlatform
{
    BreakableWall m_Wall;

    protected override void DoOnEnable()
    {
        base.DoOnEnable();
        IsActive = true;
    }

    protected override void DoStart()
    {
        base.DoStart();
        m_Wall = GetComponent<BreakableWall>();
    }

    protected override void DoUpdate(float deltaTime)
    {
        base.DoUpdate(deltaTime);

        if(m_Wall.IsBroken)
        {
            IsActive = false;
        }

        // Called on every falling update, not just the first one.
        if(currentState == State.FALLING)
        {
            m_Wall.BreakWall();
            IsActive = false;
        }
    }
}
