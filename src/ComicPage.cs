/*
 * One sheet of the comic book, with a renderer for each face. SetPageNumber loads the front
 * texture for the given page and the back texture for the next page, each only if GameData has it
 * unlocked; page 0 never gets a back texture. Flip and FlipBack animate through AnimateInPause2,
 * while SetOpen and SetClosed jump straight to the end pose of those clips. IsAnimating reports
 * whether the legacy Animation component is playing.
 */
using UnityEngine;

public class ComicPage : MonoBehaviour
{
	public Renderer m_FrontRenderer = null;
	public Renderer m_BackRenderer = null;
	public int m_PageNumber = 0;
	private AnimateInPause2 m_Animator = null;

	public bool IsAnimating
	{
		get
		{
			return animation.isPlaying;
		}
	}

	void Start()
	{
		m_Animator = GetComponent< AnimateInPause2 >();
	}

	public void SetPageNumber( int pageNumber )
	{
		Texture frontTexture = null;
		if( GameData.Instance.IsComicPageUnlocked( pageNumber ) )
		{
			// For page 4 the front loads Page4 and the back loads Page5. A locked page leaves that
			// face's texture null.
			frontTexture = Resources.Load( "Textures/ComicBookTextures/Page" + pageNumber ) as Texture;
		}
		
		Texture backTexture = null;
		if( pageNumber != 0 &&
			GameData.Instance.IsComicPageUnlocked( pageNumber + 1 ) )
		{
			backTexture = Resources.Load( "Textures/ComicBookTextures/Page" + ( pageNumber + 1 ) ) as Texture;
		}
		
		m_FrontRenderer.material.mainTexture = frontTexture;
		m_BackRenderer.material.mainTexture = backTexture;
	}

	// The flips run on real time (AnimateInPause2), as the comic book is read with the game paused.
	public void Flip()
	{
		m_Animator.PlayAnimation( "Flip" );
	}
	
	public void FlipBack()
	{
		m_Animator.PlayAnimation( "FlipBack" );
	}
	
	public void SetOpen()
	{
		// Setting normalizedTime to 1 before Play shows the clip's final frame at once, with no
		// visible turn.
		animation[ "Flip" ].normalizedTime = 1.0f;
		animation.Play( "Flip" );
	}

	public void SetClosed()
	{
		animation[ "FlipBack" ].normalizedTime = 1.0f;
		animation.Play( "FlipBack" );
	}
	
	public void SetVisible( bool isVisible )
	{
		m_FrontRenderer.enabled = isVisible;
		m_BackRenderer.enabled = isVisible;
	}
}
