/*
 * Bounces a platform along x between leftBound and rightBound: DoStart picks the starting
 * direction from the sign of speed, and DoUpdate snaps the position back onto a reached bound and
 * points velocity away from it.
 */
using UnityEngine;

public class BackAndForthPlatform : Platform
{
    #region Public fields

    public float leftBound;
    public float rightBound;
    public float speed;

    #endregion

    /// <summary>
    /// What it says...
    /// </summary>
    protected override void DoStart()
    {
        if (speed < 0)
        {
            velocity = new Vector3(speed, 0, 0);
            // From here speed holds only a magnitude, since DoUpdate supplies the sign at each
            // bound; a start value of -3 moves left at 3.
            speed *= -1;
        }
        else
        {
            velocity = new Vector3(speed, 0, 0);
        }
    }

    /// <summary>
    /// Simple velocity update...
    /// </summary>
    /// <param name="deltaTime">Time since last frame.</param>
    protected override void DoUpdate(float deltaTime)
    {
        if (myTransform.position.x >= rightBound)
        {
            myTransform.position = new Vector3(rightBound, myTransform.position.y, myTransform.position.z);
            velocity = new Vector3(speed * -1, 0, 0);
        }
        else if (myTransform.position.x <= leftBound)
        {
            myTransform.position = new Vector3(leftBound, myTransform.position.y, myTransform.position.z);
            velocity = new Vector3(speed, 0, 0);
        }
    }
}
