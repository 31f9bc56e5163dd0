/*
 * Holds the buttons of a vertical list and scrolls the list by moving its own local position.
 * AddButton fills the list. Lookups find the nearest button or step to a neighbour in insertion
 * order. Scroll stops the first item from passing down below m_FirstShownItemY and the last item
 * from passing up above m_LastShownItemY. SetButtonInFrame scrolls just far enough to bring a
 * button between those two heights.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableList : MonoBehaviour
{
	public int m_FirstShownItemY;
	public int m_LastShownItemY;
	
	public GameObject m_FirstItemInList;
	public GameObject m_LastItemInList;
	
	List<Button> m_ButtonsInList = new List<Button>();
	
	private float m_LockedDirection;
	
	public void AddButton(Button newButton)
	{
		m_ButtonsInList.Add(newButton);
	}
	
	public Button GetButtonNextTo(Button previousButton)
	{
		Button closestButton = null;
		// Nearest by world distance. This returns null for an empty list, and can return
		// previousButton itself if it is in the list.
		float dist = float.PositiveInfinity;
		for(int i = 0; i < m_ButtonsInList.Count; ++i)
		{
			Button tempButton = m_ButtonsInList[i];
			float tempDist = Vector3.Distance(tempButton.transform.position, previousButton.transform.position);
			if(tempDist < dist)
			{
				closestButton = tempButton;
				dist = tempDist;
			}
		}
		
		return closestButton;
	}
	
	public Button GetNextButtonInList(Button currentButton)
	{
		int index = m_ButtonsInList.IndexOf(currentButton);
		// Stops at the last button. A button not in the list gives index -1, which turns into the
		// first button.
		index = Mathf.Min(index + 1, m_ButtonsInList.Count - 1);
		return m_ButtonsInList[index];
	}
	
	public Button GetPreviousButtonInList(Button currentButton)
	{
		int index = m_ButtonsInList.IndexOf(currentButton);
		// Stops at the first button. A button not in the list also gives the first button.
		index = Mathf.Max(index - 1, 0);
		return m_ButtonsInList[index];
	}
	
	public void Scroll(float deltaY)
	{
		// Once a clamp has locked a direction, further scrolling that way is ignored until a
		// scroll the other way clears the lock. Mathf.Sign counts zero as positive.
		if(Mathf.Sign(deltaY) != m_LockedDirection)
		{
			bool invertPhysics = false;
			Vector3 temp = this.transform.localPosition;
			temp.y += deltaY;
			
			if(deltaY < 0.0f)
			{
				// Clamps only when the first item starts at or above the limit and this step would
				// carry it below. For example, item at 0, list at y 10, limit 5 and deltaY -8
				// gives y 5 instead of 2.
				if(temp.y + m_FirstItemInList.transform.localPosition.y - deltaY >= m_FirstShownItemY)
				{
					if(temp.y + m_FirstItemInList.transform.localPosition.y < m_FirstShownItemY)
					{
						temp.y = m_FirstShownItemY - m_FirstItemInList.transform.localPosition.y;
						invertPhysics = true;
					}
				}
			}
			else if(deltaY > 0.0f)
			{
				if(temp.y + m_LastItemInList.transform.localPosition.y - deltaY <= m_LastShownItemY)
				{
					if(temp.y + m_LastItemInList.transform.localPosition.y > m_LastShownItemY)
					{
						temp.y = m_LastShownItemY - m_LastItemInList.transform.localPosition.y;
						invertPhysics = true;
					}
				}
			}
			
			if(invertPhysics)
			{
				m_LockedDirection = Mathf.Sign(deltaY);
			}
			else
			{
				m_LockedDirection = 0.0f;
			}
			
			this.transform.localPosition = temp;	
		}
	}
	
	public void SetButtonInFrame(Button button)
	{
		float buttonY = button.transform.localPosition.y;
		
		// The move goes through Scroll, so direction locks still apply. For example, list at y 0,
		// button at 30 and limit 20 scrolls by -10.
		if(this.transform.localPosition.y + buttonY > m_FirstShownItemY)
		{
			this.Scroll(m_FirstShownItemY - (this.transform.localPosition.y + buttonY));
		}
		else if(this.transform.localPosition.y + buttonY < m_LastShownItemY)
		{
			this.Scroll(m_LastShownItemY - (this.transform.localPosition.y + buttonY));
		}
	}
}
