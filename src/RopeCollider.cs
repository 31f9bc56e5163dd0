using UnityEngine;

/// <summary>
/// A section of a rope that gives a character jumping off it the speed of its swing.
/// </summary>
public class RopeCollider : Rope
{
	// How fast this section is swinging, in world units per second.
	public Vector2 SwingForce
	{
		get { return velocity; }
	}
}
