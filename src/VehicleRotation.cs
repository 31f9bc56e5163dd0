/*
 * Turns the model about its local y axis toward m_RightAngle or m_LeftAngle according to the
 * vehicle's CurrentDirection.
 */
using UnityEngine;

public class VehicleRotation : MonoBehaviour {

	public float m_RotationSpeed = 50.0f;
	public float m_RightAngle = 90.0f;
	public float m_LeftAngle = 270.0f;

	Vehicle m_Vehicle;
	Transform m_Transform;

	void Start () 
	{
		m_Transform = transform;
		m_Vehicle = GetComponentInParent<Vehicle>();
	}

	void Update () 
	{
		Vector3 eulerAngles = m_Transform.localEulerAngles;

		float angle = m_RightAngle;
		if(m_Vehicle.CurrentDirection == -1)
		{
			angle = m_LeftAngle;
		}
		// Mathf.Lerp clamps its factor to 1, so with speed 50 a frame time of 0.02 or more snaps
		// straight to the target.
		eulerAngles.y = Mathf.Lerp(eulerAngles.y, angle, m_RotationSpeed * FrameTimeManager.FrameTime);

		m_Transform.localEulerAngles = eulerAngles;
	}
}
