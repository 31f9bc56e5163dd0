using UnityEngine;

/// <summary>
/// One probe ray of a character controller. The ray starts at the transform's position plus the
/// offset turned by the transform's rotation (scale is ignored), and runs along the direction,
/// also turned, for distance units. The overloads lengthen it by an extra length and move its
/// start, either by a shift in world space or along the transform's local up.
/// </summary>
[System.Serializable]
public class RaycastCollider
{
	// The transform the ray moves and turns with. The controllers set it to their own when it is
	// left empty.
	public Transform transform;
	
	// Start of the ray, local to the transform. A field, so callers can change one axis of it.
	public Vector3 offset;
	
	// Length of the ray before any extra length is added.
	public float distance;
	
	// Which way the ray points, local to the transform.
	public RC_Direction direction;
	
	public bool IsColliding()
	{
		return IsColliding(Physics.DefaultRaycastLayers);
	}
	
	public bool IsColliding(int layerMask)
	{
		return IsColliding(layerMask, 0.0f);
	}
	
	public bool IsColliding(int layerMask, float extraLength)
	{
		return GetCollision(layerMask, extraLength).collider != null;
	}
	
	public bool IsColliding(int layerMask, float extraLength, float yOffset)
	{
		return GetCollision(layerMask, extraLength, yOffset).collider != null;
	}
	
	public bool IsColliding(int layerMask, float extraLength, Vector3 originShift)
	{
		return GetCollision(layerMask, extraLength, originShift).collider != null;
	}
	
	public RaycastHit GetCollision(int layerMask)
	{
		return GetCollision(layerMask, 0.0f);
	}
	
	public RaycastHit GetCollision(int layerMask, float extraLength)
	{
		return GetCollision(layerMask, extraLength, Vector3.zero);
	}
	
	// The start is moved by yOffset along the transform's local up; a negative value moves it down.
	public RaycastHit GetCollision(int layerMask, float extraLength, float yOffset)
	{
		return GetCollision(layerMask, extraLength, LocalUpShift(yOffset));
	}
	
	/// <summary>
	/// Returns the nearest hit, or a default RaycastHit (collider null, distance 0) on a miss. The
	/// hit distance is measured from the shifted start, so distance minus hit distance is how far
	/// the surface reaches into the unlengthened ray.
	/// </summary>
	public RaycastHit GetCollision(int layerMask, float extraLength, Vector3 originShift)
	{
		RaycastHit hit;
		float length = distance + extraLength;
		if(length > 0 && Physics.Raycast(GetOrigin(originShift), GetWorldDirection(), out hit, length, layerMask))
		{
			return hit;
		}
		return new RaycastHit();
	}
	
	/// <summary>
	/// Every hit along the ray, in no particular order, each with its distance from the shifted
	/// start. Empty when nothing is hit.
	/// </summary>
	public RaycastHit[] GetAllCollision(int layerMask, float extraLength, Vector3 originShift)
	{
		float length = distance + extraLength;
		if(length <= 0)
		{
			return new RaycastHit[0];
		}
		return Physics.RaycastAll(GetOrigin(originShift), GetWorldDirection(), length, layerMask);
	}
	
	/// <summary>
	/// The unit vector of the direction, local to the transform. NONE and BALLOON have no ray
	/// direction and give zero.
	/// </summary>
	public Vector3 GetVectorForDirection()
	{
		switch(direction)
		{
		case RC_Direction.UP:
			return Vector3.up;
		case RC_Direction.DOWN:
			return Vector3.down;
		case RC_Direction.LEFT:
			return Vector3.left;
		case RC_Direction.RIGHT:
			return Vector3.right;
		default:
			return Vector3.zero;
		}
	}
	
	// Draws the ray at its plain length for tuning in the editor.
	public void DrawRayCast()
	{
		if(transform != null)
		{
			Vector3 origin = GetOrigin(Vector3.zero);
			Gizmos.DrawLine(origin, origin + GetWorldDirection() * distance);
		}
	}
	
	private Vector3 GetOrigin(Vector3 originShift)
	{
		return transform.position + transform.rotation * offset + originShift;
	}
	
	private Vector3 GetWorldDirection()
	{
		return transform.rotation * GetVectorForDirection();
	}
	
	private Vector3 LocalUpShift(float yOffset)
	{
		return transform.rotation * (Vector3.up * yOffset);
	}
}
