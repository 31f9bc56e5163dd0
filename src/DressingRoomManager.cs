/*
 * Builds the dressing-room button columns at Start from GameData's unlocked clothing. Each
 * accessory type gets its own ScrollableList column holding one button per unlocked accessory,
 * followed by one last column for clothing schemes. Each list records its first and last item,
 * plus the y range it shows. The Get*ScrollableList methods then step through the columns in
 * creation order and stop at either end.
 */
using UnityEngine;
using System.Collections.Generic;

public class DressingRoomManager : MonoBehaviour
{
	public GameObject m_ClothingButtonPrefab = null;
	/// <summary>
	/// Layout in local units. The column for type i sits at m_StartX + i * m_OffsetX, and button j
	/// sits at m_StartY + j * m_OffsetY. The third type is at x 110, and its fourth button is at y
	/// 175.
	/// </summary>
	public int m_StartX = -370;
	public int m_StartY = 415;
	public int m_OffsetY = -80;
	public int m_OffsetYForClothingScheme = -120;
	public int m_OffsetX = 240;
	private List< ScrollableList > m_ScrollableLists = new List< ScrollableList >();
	
	void Start ()
	{
		int i = 0;
		int j = 0;

		GameObject scrollableObj = null;
		GameObject clothingButtonObj = null;
		
		// One column is built per dictionary key. The column order follows the dictionary's
		// enumeration order.
		foreach( string accessoryType in GameData.Instance.GetUnlockedClothing().Keys )
		{
			j = 0;
			scrollableObj = new GameObject();
			m_ScrollableLists.Add( scrollableObj.AddComponent< ScrollableList >() );
			// Accessory columns show items from y 415 down to -415, unless their last item sits
			// higher.
			scrollableObj.GetComponent< ScrollableList >().m_FirstShownItemY = 415;
			scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY = -415;
			scrollableObj.transform.parent = transform;
			scrollableObj.transform.localPosition = new Vector3( m_StartX + i * m_OffsetX, 0.0f, 0.0f );
			scrollableObj.transform.localRotation = Quaternion.identity;
			scrollableObj.transform.localScale = Vector3.one;


			foreach( string accessory in GameData.Instance.GetUnlockedClothing()[ accessoryType ] )
			{
				clothingButtonObj = Instantiate( m_ClothingButtonPrefab ) as GameObject;
				clothingButtonObj.transform.parent = scrollableObj.transform;
				clothingButtonObj.transform.localPosition = new Vector3( 0.0f, m_StartY + j * m_OffsetY, 0.0f );
				clothingButtonObj.transform.localRotation = Quaternion.identity;
				clothingButtonObj.transform.localScale = Vector3.one;
				clothingButtonObj.GetComponent< Button >().m_ButtonAction = Button.ButtonAction.e_Accessory;
				clothingButtonObj.GetComponent< Button >().m_AccessoryType = accessoryType;
				clothingButtonObj.GetComponent< Button >().m_AccessoryName = accessory;
				
				scrollableObj.GetComponent< ScrollableList >().AddButton( clothingButtonObj.GetComponent< Button >() );
				
				if( j == 0 )
				{
					scrollableObj.GetComponent< ScrollableList >().m_FirstItemInList = clothingButtonObj;
				}
				
				j++;
			}
			// After the loop, clothingButtonObj holds this column's last button.
			scrollableObj.GetComponent< ScrollableList >().m_LastItemInList = clothingButtonObj;
			// A column whose last button sits above the shown bottom has its bottom raised to that
			// button. Five items end at y 95, so LastShownItemY becomes 95.
			if( clothingButtonObj.transform.localPosition.y > scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY )
			{
				scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY = (int)clothingButtonObj.transform.localPosition.y;
			}
			i++;
		}
		
		// The scheme column goes one m_OffsetX step to the right of the last accessory column, and
		// its default shown bottom is -380.
		j = 0;
		int k = 0;
		scrollableObj = new GameObject();
		m_ScrollableLists.Add( scrollableObj.AddComponent< ScrollableList >() );
		scrollableObj.GetComponent< ScrollableList >().m_FirstShownItemY = 415;
		scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY = -380;
		scrollableObj.transform.parent = transform;
		scrollableObj.transform.localPosition = new Vector3( m_StartX + i * m_OffsetX, 0.0f, 0.0f );
		scrollableObj.transform.localRotation = Quaternion.identity;
		scrollableObj.transform.localScale = Vector3.one;
		foreach( string clothingScheme in GameData.Instance.GetClothingSchemesUnlocked() )
		{
			clothingButtonObj = Instantiate( m_ClothingButtonPrefab ) as GameObject;
			clothingButtonObj.transform.parent = scrollableObj.transform;
			// The first scheme sits at 415, and k then stays 1 while j counts the rest. The first
			// gap is therefore 80 and later gaps are 120, giving 415, 335, 215, 95.
			clothingButtonObj.transform.localPosition = new Vector3( 0.0f, m_StartY + k * m_OffsetY + j * m_OffsetYForClothingScheme, 0.0f );
			clothingButtonObj.transform.localRotation = Quaternion.identity;
			clothingButtonObj.transform.localScale = Vector3.one;
			clothingButtonObj.GetComponent< Button >().m_ButtonAction = Button.ButtonAction.e_ClothingScheme;
			clothingButtonObj.GetComponent< Button >().m_ClothingSchemeName = clothingScheme;
			
			scrollableObj.GetComponent< ScrollableList >().AddButton( clothingButtonObj.GetComponent< Button >() );
			
			if( k == 0 )
			{
				scrollableObj.GetComponent< ScrollableList >().m_FirstItemInList = clothingButtonObj;
				k++;
			}
			else
			{
				j++;
			}
		}
		// The same bottom-raising rule applies to the scheme column.
		scrollableObj.GetComponent< ScrollableList >().m_LastItemInList = clothingButtonObj;
		if( clothingButtonObj.transform.localPosition.y > scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY )
		{
			scrollableObj.GetComponent< ScrollableList >().m_LastShownItemY = (int)clothingButtonObj.transform.localPosition.y;
		}
	}

	/// <summary>
	/// After Start, at least the scheme column exists, so index 0 is valid.
	/// </summary>
	public ScrollableList GetFirstScrollableList()
	{
		return m_ScrollableLists[ 0 ];
	}

	public ScrollableList GetNextScrollableList( ScrollableList currentScrollableList )
	{
		int index = m_ScrollableLists.IndexOf( currentScrollableList );
		// Clamps at the last column, so moving right from the end stays put. A list that is not
		// found gives IndexOf -1, which leads to column 0.
		int nextIndex = Mathf.Min( index + 1, ( m_ScrollableLists.Count - 1 ) );

		return m_ScrollableLists[ nextIndex ];
	}

	public ScrollableList GetPreviousScrollableList( ScrollableList currentScrollableList )
	{
		int index = m_ScrollableLists.IndexOf( currentScrollableList );
		// Clamps at column 0. An unknown list also resolves to 0, because max(-2, 0) is 0.
		int previousIndex = Mathf.Max( index - 1, 0 );

		return m_ScrollableLists[ previousIndex ];
	}
}
