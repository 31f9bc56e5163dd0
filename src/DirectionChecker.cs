using UnityEngine;

/// <summary>
/// Decides which way a character faces when its facing should not follow the input. When a
/// controller has one, its CurrentDirection is read from here instead.
/// </summary>
public abstract class DirectionChecker : MonoBehaviour
{
	// 1 facing right, -1 facing left, 0 none.
	public int CurrentDirection { get; protected set; }
	
	/// <summary>
	/// Called by the controller once per LateUpdate. Returns whether the direction was updated.
	/// </summary>
	public abstract bool UpdateDirection(RaycastCharacterController character);
}
