/*
 * Records each direct child's local position, rotation and scale in Awake. Each time the object is
 * enabled, it reactivates every child and restores those values.
 */
using UnityEngine;


public class ResetObjectsOnEnable : MonoBehaviour
{
	private Vector3[] m_InitialLocalPositions;
	private Quaternion[] m_InitialLocalRotations;
	private Vector3[] m_InitialLocalScales;
	
	void Awake()
	{
		m_InitialLocalPositions = new Vector3[transform.childCount];
		m_InitialLocalRotations = new Quaternion[transform.childCount];
		m_InitialLocalScales = new Vector3[transform.childCount];
		
		int i = 0;
		
		// Iterating a Transform yields its direct children in order, so i matches the child index.
		foreach(Transform child in transform)
		{
			if(child != transform)
			{
				m_InitialLocalPositions[i] = child.localPosition;
				m_InitialLocalRotations[i] = child.localRotation;
				m_InitialLocalScales[i] = child.localScale;
				
				++i;
			}
		}
	}
	
	void OnEnable()
	{
		if(m_InitialLocalPositions != null)
		{
			// Values are matched by child order, so children added, removed or reordered after
			// Awake receive another child's values or run past the arrays.
			int i = 0;
			
			foreach(Transform child in transform)
			{
				if(child != transform)
				{
					child.gameObject.SetActive(true);
					child.localPosition = m_InitialLocalPositions[i];
					child.localRotation = m_InitialLocalRotations[i];
					child.localScale = m_InitialLocalScales[i];

					++i;
				}
			}
		}
	}
}
