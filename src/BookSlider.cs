/*
 * Sends the mouse offset to UIManager.OnBookSliderChange every frame while the mouse button is
 * held after a press on this object's collider.
 */
using UnityEngine;

public class BookSlider : MonoBehaviour 
{
	private UIManager m_UIManager;
	
	private bool m_IsDragging;
	private Vector3 m_PreviousMousePosition;
	
	// Use this for initialization
	void Start () 
	{
		m_UIManager = UIManager.Instance;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_IsDragging)
		{
			// m_PreviousMousePosition is set only on press, so the offset is measured from the
			// press point.
			Vector3 deltaPos = Input.mousePosition - m_PreviousMousePosition;
			
			m_UIManager.OnBookSliderChange(deltaPos.x, deltaPos.y);
		}
	}

	private void OnMouseDown()
	{
		m_IsDragging = true;
		m_PreviousMousePosition = Input.mousePosition;
	}
	
	private void OnMouseUp()
	{
		m_IsDragging = false;
	}
}
