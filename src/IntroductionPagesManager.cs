/*
 * Shows one illustration per dialogue node. A text phase with a new node ID starts a fade-out.
 * When alpha drops to 0.1 or below, the sprite switches to m_IntroductionPages[nodeID] and fades
 * back in. Node IDs are used directly as list indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroductionPagesManager : MonoBehaviour
{
	public List< string > m_IntroductionPages = new List< string >();
	private int m_PageToFadeIn = -1;
	private bool m_IsFadingOut = false;
	private UISprite m_UISprite = null;
	public float m_SwitchSpeed = 5.0f;
	
	void Start ()
	{
		m_UISprite = GetComponent< UISprite >();
		m_UISprite.enabled = false;

		Dialoguer.events.onTextPhase += OnTextPhrase;
	}

	void OnDestroy ()
	{
		Dialoguer.events.onTextPhase -= OnTextPhrase;
	}

	void Update ()
	{
		float endAlpha = 1.0f;
		if( m_IsFadingOut )
		{
			endAlpha = 0.0f;
			if( m_UISprite.alpha <= 0.1f )
			{
				m_UISprite.enabled = true;
				m_IsFadingOut = false;
				m_UISprite.spriteName = m_IntroductionPages[ m_PageToFadeIn ];
			}
		}

		// Eases alpha toward the target by m_SwitchSpeed times frame time. At speed 5 and 60 fps,
		// each frame closes about 8% of the remaining gap.
		m_UISprite.alpha = Mathf.Lerp( m_UISprite.alpha, endAlpha, m_SwitchSpeed * Time.deltaTime );
	}

	private void OnTextPhrase( DialoguerTextData data )
	{
		// Repeated phases from the same node do nothing, so the picture changes only when the node
		// changes.
		if( m_PageToFadeIn != data.nodeID )
		{
			m_PageToFadeIn = data.nodeID;
			m_IsFadingOut = true;
		}
	}
}
