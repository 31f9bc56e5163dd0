/*
 * Each frame points the object's up axis along the set direction.
 */
using UnityEngine;

public class FaceDirection : MonoBehaviour
{
	public Vector3 m_DirectionToFace;
	
	void Update()
	{
		transform.up = m_DirectionToFace;
	}
}
