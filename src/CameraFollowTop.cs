using UnityEngine;

public class CameraFollowTop : MonoBehaviour
{
	public GameObject m_Target;
	public float m_MoveSpeed = 5f;
	public float m_Threshold = 5f;
    // Update is called once per frame
    void Update ()
    {

		Vector3 cameraPosition = transform.position;
		Vector3 targetPosition = m_Target.transform.position;

		float moveX = 0.0f;
		float moveZ = 0.0f;

		// Mathf.Sign returns 1 for zero, so an exactly aligned axis is treated as positive.
		float sign = Mathf.Sign(targetPosition.x - cameraPosition.x);
		float sign2 = Mathf.Sign(targetPosition.z - cameraPosition.z);

		// Speed grows with distance past the threshold on either side, and Max(0, ..) zeroes it
		// while the target stays within the threshold.
		moveX = m_MoveSpeed * Mathf.Max(0, (targetPosition.x - (cameraPosition.x + m_Threshold * sign)) * sign);
		moveZ = m_MoveSpeed * Mathf.Max(0, (targetPosition.z - (cameraPosition.z + m_Threshold * sign2)) * sign2);

		cameraPosition.x = Mathf.Lerp(cameraPosition.x, targetPosition.x, moveX * RaycastCharacterController.FrameTime);
		cameraPosition.z = Mathf.Lerp(cameraPosition.z, targetPosition.z, moveZ * RaycastCharacterController.FrameTime);

		transform.position = cameraPosition;
    }
}
