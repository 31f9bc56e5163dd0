using UnityEngine;

/// <summary>
/// Base of every character input. Subclasses write x, y, moveVector, the jump flags, the running
/// multiplier and the weapon axis each frame; the controllers and movements read them through the
/// properties.
/// </summary>
public abstract class RaycastCharacterInput : MonoBehaviour
{
	// Horizontal and vertical input, -1 to 1. Walking writes a magnitude of 0.5, running 1.
	protected float x;
	protected float y;
	
	// Direction pressed, one unit per axis, without the walk/run magnitude of x.
	protected Vector2 moveVector;
	
	// 1 while walking, up to 2 at full run.
	protected float runningMultiplier = 1.0f;
	
	// Weapon aim input: 1 up, -1 down, 0 none.
	protected float m_WeaponY;
	
	// Jump pressed this frame, and jump held.
	public bool jumpButtonDown;
	public bool jumpButtonHeld;
	
	/// <summary>
	/// Set by the controller while the character stands upside down in a gravity field that
	/// inverts controls. The axes are then mirrored, so the controls keep their on-screen meaning.
	/// </summary>
	[HideInInspector]
	public bool m_IsInverted;
	
	public float X
	{
		get { return m_IsInverted ? -x : x; }
	}
	
	public float Y
	{
		get { return m_IsInverted ? -y : y; }
	}
	
	public Vector2 MoveVector
	{
		get { return m_IsInverted ? -moveVector : moveVector; }
	}
	
	public float RunningMultiplier
	{
		get { return runningMultiplier; }
	}
	
	public float WeaponY
	{
		get { return m_WeaponY; }
	}
}
