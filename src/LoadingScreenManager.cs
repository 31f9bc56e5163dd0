/*
 * On the loading screen, starts the pending level load and hides the cursor. It allows the switch
 * to the new scene only after m_MinLoadingTime seconds, and pulses the loading sprite's alpha
 * meanwhile.
 */
using UnityEngine;

public class LoadingScreenManager : MonoBehaviour
{
	public UISprite m_LoadingTexture;
	private float m_LoadingTimer = 0.0f;
	public float m_MinLoadingTime = 5.0f;
	public float m_BlinkingSpeed = 0.0f;
	private float m_Time = 0.0f;

	void Start ()
	{
		LoadingLevelManager.Instance.StartLoadingLevel();

		m_LoadingTimer = m_MinLoadingTime;
		// Starting the phase at -π/2 makes sin start at -1, so the sprite's alpha begins at 0 and
		// rises.
		m_Time = -Mathf.PI / 2.0f;
		
		Screen.showCursor = false;
	}

	void Update ()
	{
		m_LoadingTimer -= Time.deltaTime;
		if( m_LoadingTimer < 0.0f )
		{
			LoadingLevelManager.Instance.EnableSwitchingToScene( true );
		}
	
		m_Time += Time.deltaTime * m_BlinkingSpeed;
		// Maps sin's -1..1 range onto an alpha of 0..1.
		m_LoadingTexture.alpha = ( Mathf.Sin( m_Time ) + 1.0f ) * 0.5f;
	}
}
