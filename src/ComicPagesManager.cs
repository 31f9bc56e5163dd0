/*
 * Writes "Comic: unlocked / total" into the UILabel on this object. It does so on the first Update
 * and again on each Update after m_NeedsUpdating is set to true.
 */
using UnityEngine;

public class ComicPagesManager : MonoBehaviour
{
	[HideInInspector]
	public bool m_NeedsUpdating = true;
	public int m_TotalNumberOfComicPages = 40;

	void Start ()
	{
	}

	void Update ()
	{
		if( m_NeedsUpdating )
		{
			m_NeedsUpdating = false;
			
			UpdateComicPages();
		}
	}

	public void UpdateComicPages()
	{
		GetComponent< UILabel >().text = "Comic: " + GameData.Instance.GetNumberOfUnlockedComicPages() + " / "
			+ m_TotalNumberOfComicPages;
	}
}
