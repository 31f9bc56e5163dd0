/*
 * Dragging a list button scrolls its parent ScrollableList by the mouse's vertical movement each
 * frame. While the mouse is over the button, the UI manager is told which list is under it.
 */
using UnityEngine;

//Component to be added to the button in a scrollable list.
public class ScrollingButton : MonoBehaviour 
{
	private ScrollableList m_ScrollableList;
	
	private UIManager m_UIManager;
	
	private bool m_IsDragging;
	private float m_PreviousY;
	
	void Start () 
	{
		// The ScrollableList must be on the direct parent, because Update uses it while dragging.
		m_ScrollableList = transform.parent.GetComponent<ScrollableList>();
		m_UIManager = UIManager.Instance;
	}
	
	void Update () 
	{
		if(m_IsDragging)
		{
			m_ScrollableList.Scroll(NGUIPosition.GetMousePositionOnNGUIObject(gameObject).y - m_PreviousY);
			// Each frame's delta is measured from the latest reading, so movement is never counted
			// twice.
			m_PreviousY = NGUIPosition.GetMousePositionOnNGUIObject(gameObject).y;
		}
	}
	
	void OnMouseDown()
	{
		m_IsDragging = true;
		
		m_PreviousY = NGUIPosition.GetMousePositionOnNGUIObject(gameObject).y;
	}
	
	void OnMouseUp()
	{
		m_IsDragging = false;
	}
	
	void OnMouseEnter()
	{
		m_UIManager.SetCurrentScrollableList(m_ScrollableList);
	}
	
	void OnMouseExit()
	{
		m_UIManager.SetCurrentScrollableList(null);
	}
}
