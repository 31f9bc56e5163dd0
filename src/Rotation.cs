using UnityEngine;

/// <summary>
/// Spins its object about its local z axis, e.g. a conveyor belt roller. ConveyorBeltSwitch
/// negates m_RotationSpeed to reverse it.
/// </summary>
public class Rotation : MonoBehaviour
{
	// Degrees per second; positive turns anticlockwise as seen by the camera, so the top of a
	// roller moves left.
	public float m_RotationSpeed;
	
	void Update()
	{
		transform.Rotate(0.0f, 0.0f, m_RotationSpeed * FrameTimeManager.FrameTime);
	}
}
