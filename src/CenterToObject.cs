/*
 * Moves this object to follow one of several targets, keeping the world offset it had from each at
 * Start.
 */
using UnityEngine;

public class CenterToObject : MonoBehaviour
{
	public bool m_CenterX = true;
	public bool m_CenterY = true;
	public bool m_CenterZ = true;
	
	public Transform[] m_CenterToObjects;
	Vector3[] m_Offsets;
	
	void Start()
	{
		m_Offsets = new Vector3[m_CenterToObjects.Length];
		for(int i=0; i<m_CenterToObjects.Length; i++)
		{
			m_Offsets[i] = transform.position - m_CenterToObjects[i].position;
		}
	}
	
	void Update()
	{
		Transform newCenter = m_CenterToObjects[0];
		Vector3 newOffset = m_Offsets[0];
		if(m_CenterToObjects.Length > 1)
		{
			// Each active target overrides earlier ones, so the last active entry wins; with none
			// active, or a single target, the first is used.
			for(int i=0; i<m_CenterToObjects.Length; i++)
			{
				if(m_CenterToObjects[i].gameObject.activeInHierarchy)
				{
					newCenter = m_CenterToObjects[i];
					newOffset = m_Offsets[i];
				}
			}
		}
		
		transform.position = newCenter.position + newOffset;
	}
}
