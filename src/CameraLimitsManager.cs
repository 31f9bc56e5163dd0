using UnityEngine;

/// <summary>
/// This script sets the far or near clip plane based on how far off an input transform is from this camera..
/// </summary>
public class CameraLimitsManager : MonoBehaviour
{
	public float m_Overlap = 0.1f;
	public bool m_NearClipPlane;
	public Transform m_LimitTransform;

	Camera m_Camera;

	// Use this for initialization
	void Start ()
	{
		m_Camera = GetComponent<Camera>();
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the z difference counts, which assumes the camera looks along world z.
		float distance = (m_LimitTransform.position - transform.position).z;
		if (m_NearClipPlane)
		{
			// Half the overlap on each side keeps geometry at the limit from being clipped; it
			// assumes distance stays above the overlap so near stays positive.
			m_Camera.nearClipPlane = distance - m_Overlap * 0.5f;
		}
		else
		{
			m_Camera.farClipPlane = distance + m_Overlap * 0.5f;
		}
	}
}
