/*
 * Holds the object at its starting local offset from the parent, ignoring parent rotation and
 * scale.
 */
using UnityEngine;

public class KeepOffset : MonoBehaviour
{
	Vector3 m_Offset;
	Transform m_Transform;
	Transform m_Parent;
	
	void Start()
	{
		m_Transform = transform;
		m_Parent = m_Transform.parent;
		m_Offset = m_Transform.localPosition;
	}
	
	void Update()
	{
		m_Transform.position = m_Parent.position + m_Offset;
	}
}
