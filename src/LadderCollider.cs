using UnityEngine;

/// <summary>
/// A section of a ladder built under a LadderControl, which knows where the ladder ends, so the
/// character can climb over its top.
/// </summary>
public class LadderCollider : Ladder
{
	// World height the character is placed at to start climbing over the top of the ladder.
	public float LedgeClimbHeight
	{
		get { return control.LedgeClimbHeight; }
	}
}
