using UnityEngine;

/// <summary>
/// A climbable section of a ladder, on the climbable layer. The controllers do the climbing; the
/// section tells them which ladder it belongs to.
/// </summary>
public class Ladder : Platform
{
	// The ladder this section belongs to. Found among the parents when left empty.
	public LadderControl control;
	
	protected override void DoStart()
	{
		if(control == null)
		{
			control = GetComponentInParent<LadderControl>();
		}
	}
}
