/*
 * Drives the comic book from the shared GameData reading position. Update switches the book camera
 * on only in the comic menu and zooms it while the book is enlarged. It also rebuilds the page
 * layout with ResetPages on the first frame and whenever a flip animation ends. FlipPage and
 * FlipBackPage ask GameData to move the last-read page, and play a flip only if GameData moved by
 * exactly the requested amount. m_CurrentFlippingPage acts as a lock: while it is set, neither
 * flip method starts another flip.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicBookManager : MonoBehaviour
{
	public List< ComicPage > m_ComicPages = new List< ComicPage >();
	/// <summary>
	/// The sheet a forward flip animates. ResetPages sets it from the rounded last-read page.
	/// </summary>
	private ComicPage m_PageToFlip = null;
	/// <summary>
	/// The sheet a backward flip animates. It is null when the book is at its start, which disables
	/// FlipBackPage.
	/// </summary>
	private ComicPage m_PageToFlipBack = null;
	/// <summary>
	/// The sheet whose flip animation is running. Update clears it once ComicPage.IsAnimating turns
	/// false.
	/// </summary>
	private ComicPage m_CurrentFlippingPage = null;
	private Camera m_ComicBookCamera = null;
	public AudioClip m_FlipPageSound = null;
	/// <summary>
	/// Makes the first Update build the page layout.
	/// </summary>
	private bool m_NeedsResetting = true;
	private UIManager m_UIManager = null;

	/// <summary>
	/// MoveCamera clamps the camera's local x to ±1.15 and its local y to ±0.81.
	/// </summary>
	private float m_CameraMaxX = 1.15f;
	private float m_CameraMaxY = 0.81f;
	public float m_CameraSpeed = 0.1f;

	void Start ()
	{
		// Needs a scene object named ComicBookCamera that has a Camera.
		m_ComicBookCamera = GameObject.Find( "ComicBookCamera" ).camera;
		m_UIManager = UIManager.Instance;
	}

	void Update ()
	{
		// I only want the comic book camera to be used when the comic book menu is active.
		if( m_UIManager.m_CurrentMenu == UIManager.MenuState.e_Comic )
		{
			m_ComicBookCamera.enabled = true;
		}
		else
		{
			m_ComicBookCamera.enabled = false;
		}

		// A 20° field of view zooms in. When not enlarged, the pan offset from MoveCamera is
		// cleared every frame, so the next zoom starts centred.
		if( m_UIManager.IsComicBookEnlarged )
		{
			m_ComicBookCamera.fieldOfView = 20.0f;
		}
		else
		{
			m_ComicBookCamera.fieldOfView = 60.0f;
			m_ComicBookCamera.transform.localPosition = Vector3.zero;
		}

		if( m_NeedsResetting )
		{
			m_NeedsResetting = false;
			ResetPages();
		}

		// Once the flip stops, the lock is released before ResetPages, so every sheet, including
		// the one just flipped, is posed from the new last-read page.
		if( m_CurrentFlippingPage != null && ! m_CurrentFlippingPage.IsAnimating )
		{
			m_CurrentFlippingPage = null;
			ResetPages();
		}
	}

	[ContextMenu("FlipPage")]
	public void FlipPage()
	{
		// Check again, because a page was just flipped, or hasn't been set yet.
		if( m_CurrentFlippingPage == null && m_PageToFlip != null )
		{
			// The normal step is two pages, one sheet. Near the end of the unlocked pages it drops
			// to one. With 10 unlocked pages, reading from 6 gives 8, but from 8 (8 >= 10 - 2) it
			// gives 9.
			int lastPageRead = GameData.Instance.GetLastPageRead();
			int amountOfPagesToIncrease = 2;
			if( lastPageRead >= ( GameData.Instance.GetUnlockedComicPages().Count - 2 ) )
			{
				amountOfPagesToIncrease = 1;
			}

			GameData.Instance.FlipPage( amountOfPagesToIncrease );
			// If GameData did not move by exactly the requested amount, there is no sound, no flip
			// and no lock.
			if( GameData.Instance.GetLastPageRead() == lastPageRead + amountOfPagesToIncrease )
			{
				// Play the sound.
				if( audio != null && m_FlipPageSound != null )
				{
					audio.PlayOneShot( m_FlipPageSound, GameSettings.Instance.TempSFXVolume );
				}

				m_PageToFlip.Flip();
				m_CurrentFlippingPage = m_PageToFlip;

				// The sheet after the turning one is shown closed, so it lies under the turning
				// sheet. Nothing is revealed when the turning sheet is last in the list.
				int flippingIndex = m_ComicPages.IndexOf( m_CurrentFlippingPage );
				int nextPageIndex = flippingIndex + 1;
				if( nextPageIndex < m_ComicPages.Count )
				{
					m_ComicPages[ nextPageIndex ].SetVisible( true );
					m_ComicPages[ nextPageIndex ].SetClosed();
				}

				// Must follow the assignment of m_CurrentFlippingPage, because SetHeights reads
				// that sheet's position.
				SetHeights();
			}
		}
	}

	[ContextMenu("FlipBack")]
	public void FlipBackPage()
	{
		if( m_PageToFlipBack != null && m_CurrentFlippingPage == null )
		{
			int lastPageRead = GameData.Instance.GetLastPageRead();
			// Backward steps are two pages, except from page 1, where one step reaches page 0
			// instead of -1.
			int amountOfPagesToDecrease = -2;
			if( lastPageRead == 1 )
			{
				amountOfPagesToDecrease = -1;
			}

			GameData.Instance.FlipPage( amountOfPagesToDecrease );
			if( GameData.Instance.GetLastPageRead() == lastPageRead + amountOfPagesToDecrease )
			{
				if( audio != null && m_FlipPageSound != null )
				{
					audio.PlayOneShot( m_FlipPageSound, GameSettings.Instance.TempSFXVolume );
				}

				m_PageToFlipBack.FlipBack();
				m_CurrentFlippingPage = m_PageToFlipBack;

				// The sheet before the turning one is shown open, so it is in place when the flip
				// lands.
				int flippingIndex = m_ComicPages.IndexOf( m_CurrentFlippingPage );
				int previousPageIndex = flippingIndex - 1;
				if( previousPageIndex >= 0 )
				{
					m_ComicPages[ previousPageIndex ].SetVisible( true );
					m_ComicPages[ previousPageIndex ].SetOpen();
				}

				SetHeights();
			}
		}
	}

	/// <summary>
	/// Lays out the sheets around the last-read page and chooses the two that can be flipped. It
	/// needs at least one sheet, and three once the rounded page reaches 4.
	/// </summary>
	private void ResetPages()
	{
		// Odd pages are rounded up to the next even page: 7 becomes 8.
		int lastPageRead = GameData.Instance.GetLastPageRead();
		// We need to round up to a page index.
		if( lastPageRead % 2 == 1 )
		{
			lastPageRead++;
		}
		
		// Sheets are numbered from two sheets before the rounded page, stepping by 2. For 8 that
		// gives 4, 6, 8, ... For 0 or 2 the numbering starts at 0.
		int currentPageNumber = Mathf.Max( 0, lastPageRead - 4 );
		for( int i=0; i<m_ComicPages.Count; i++ )
		{
			ComicPage page = m_ComicPages[ i ];

			if( page != m_CurrentFlippingPage )
			{
				page.SetClosed();
			}

			page.SetPageNumber( currentPageNumber );

			currentPageNumber += 2;
		}

		m_PageToFlip = m_ComicPages[ 0 ];
		m_PageToFlipBack = null;
		// The rounded page is even, so these tests mean "at least 2" and "at least 4". For 8,
		// sheets 0 and 1 (pages 4 and 6) are open, sheet 2 flips forward and sheet 1 flips back.
		// For 0, nothing is open and only sheet 0 can flip.
		if( lastPageRead >= 1 )
		{
			if( m_ComicPages[ 0 ] != m_CurrentFlippingPage )
			{
				m_ComicPages[ 0 ].SetOpen();
			}
			m_PageToFlip = m_ComicPages[ 1 ];
			m_PageToFlipBack = m_ComicPages[ 0 ];

			if( lastPageRead >= 3 )
			{
				if( m_ComicPages[ 1 ] != m_CurrentFlippingPage )
				{
					m_ComicPages[ 1 ].SetOpen();
				}
				m_PageToFlip = m_ComicPages[ 2 ];
				m_PageToFlipBack = m_ComicPages[ 1 ];
			}
		}
		
		// Only the two flippable sheets stay visible. Every other renderer is turned off.
		for( int i=0; i<m_ComicPages.Count; i++ )
		{
			ComicPage page = m_ComicPages[ i ];
			if( page != m_PageToFlip && page != m_PageToFlipBack )
			{
				page.SetVisible( false );
			}
			else
			{
				page.SetVisible( true );
			}
		}
	}

	/// <summary>
	/// Pans by delta times m_CameraSpeed, then clamps. With speed 0.1, a delta of 20 moves x by 2,
	/// which clamps to 1.15.
	/// </summary>
	public void MoveCamera( float deltaX, float deltaY )
	{
		Vector3 localPos = m_ComicBookCamera.transform.localPosition;
		localPos.x += deltaX * m_CameraSpeed;
		localPos.y += deltaY * m_CameraSpeed;
		localPos.x = Mathf.Clamp( localPos.x, -m_CameraMaxX, m_CameraMaxX );
		localPos.y = Mathf.Clamp( localPos.y, -m_CameraMaxY, m_CameraMaxY );
		m_ComicBookCamera.transform.localPosition = localPos;
	}
	
	/// <summary>
	/// Copies the flipping sheet's local x and y to every sheet. It then sets the flipping sheet's
	/// z to 2.2 and every other sheet's z to 2.206, so the flipping sheet sits at its own depth.
	/// </summary>
	private void SetHeights()
	{
		Vector3 pos = m_CurrentFlippingPage.transform.localPosition;

		for( int i=0; i<m_ComicPages.Count; i++ )
		{
			ComicPage page = m_ComicPages[ i ];
			if( page != m_CurrentFlippingPage )
			{
				pos.z = 2.206f;
			}
			else
			{
				pos.z = 2.2f;
			}

			page.transform.localPosition = pos;
		}
	}
}
