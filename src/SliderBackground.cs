using UnityEngine;

//Simple script to redirect all mouse button events to a slider manager
public class SliderBackground : MonoBehaviour
{
	private SliderManager m_SliderManager;
	
	void Start()
	{
		m_SliderManager = GetComponentInChildren<SliderManager>();
	}
	
	/// <summary>
	/// A click on the background starts dragging, after which the slider follows the mouse.
	/// </summary>
	void OnMouseDown()
	{
		m_SliderManager.OnMouseDown();
	}
	
	void OnMouseUp()
	{
		m_SliderManager.OnMouseUp();
	}
}
