/*
 * Runs a splash screen as a small state machine over one timer. It fades the renderer's alpha in
 * over m_FadeTime, holds for m_SplashTime, fades out, then starts loading m_LevelToLoad
 * asynchronously. Once m_DelayBeforeInput has run down, any key skips to the fade-out. Start shows
 * or hides the cursor according to m_DisableCursor.
 */
using UnityEngine;

public class UnitySplash : MonoBehaviour
{
	public bool m_DisableCursor = true;
	public bool m_CanBeBypassed = true;
	public float m_FadeTime = 0.5f;
	public float m_SplashTime = 3.0f;
	public float m_DelayBeforeInput;
	public string m_LevelToLoad;
	
	private float m_Timer;
	private Renderer m_Renderer;
	private Color m_CurrentColor;
	
	private SplashState m_CurrentState;
	
	private enum SplashState
	{
		e_FadeIn,
		e_FadeOut,
		e_Idle
	}

	// Use this for initialization
	void Start ()
	{
		m_Timer = m_FadeTime;
		
		m_CurrentState = SplashState.e_FadeIn;
		
		m_Renderer = GetComponent<Renderer>();
		m_CurrentColor = m_Renderer.material.color;
		m_CurrentColor.a = 0.0f;
		m_Renderer.material.color = m_CurrentColor;
		
		Screen.showCursor = !m_DisableCursor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Alpha moves from b toward a as the timer runs down. Fade-in goes from 0 to 1, and
		// fade-out from 1 to 0.
		float a = 1.0f;
		float b = 0.0f;
		bool doFade = false;
		switch(m_CurrentState)
		{
			case SplashState.e_FadeIn:
				doFade = true;
				break;
			case SplashState.e_FadeOut:
				a = 0.0f;
				b = 1.0f;
				doFade = true;
				break;
			case SplashState.e_Idle:
				break;
		}
		
		m_Timer -= Time.deltaTime;
		
		if(doFade)
		{
			float percent = m_Timer / m_FadeTime;
			percent = Mathf.Clamp01(percent);
			
			// Cosine easing: t rises from 0 to 1 as the timer falls to zero, and halfway (percent
			// 0.5) gives t 0.5.
			float t = (Mathf.Cos(percent * Mathf.PI) + 1.0f) * 0.5f;
			
			m_CurrentColor.a = Mathf.Lerp(b, a, t);
			m_Renderer.material.color = m_CurrentColor;
			
			if(m_Timer <= 0.0f)
			{
				if(m_CurrentState == SplashState.e_FadeIn)
				{
					m_CurrentState = SplashState.e_Idle;
					m_Timer = m_SplashTime;
				}
				else 
				{
					m_CurrentState = SplashState.e_Idle;
					// The long idle timer keeps the hold branch from starting another fade while
					// the level loads, and bypass is turned off.
					m_Timer = 10000.0f;
					Application.LoadLevelAsync(m_LevelToLoad);
					m_CanBeBypassed = false;
				}
			}
		}
		else
		{
			if(m_Timer <= 0.0f)
			{
				m_CurrentState = SplashState.e_FadeOut;
				m_Timer = m_FadeTime;
			}
		}
		
		if(m_CanBeBypassed)
		{
			// The input delay counts down only while bypass is allowed.
			m_DelayBeforeInput -= Time.deltaTime;
			if(m_DelayBeforeInput <= 0.0f && InputManager.Instance.AnyKeyDown)
			{
				if( m_CurrentState == SplashState.e_Idle)
				{
					m_Timer = m_FadeTime;
				}
				else if(m_CurrentState == SplashState.e_FadeIn)
				{
					// Skipping during the fade-in starts the fade-out at the same alpha. For
					// example, with a 0.5 s fade and 0.2 s left, alpha is about 0.65, and the
					// fade-out timer of 0.3 s gives about 0.65 too.
					m_Timer = m_FadeTime - m_Timer;
				}
				
				m_CurrentState = SplashState.e_FadeOut;
			}
		}
	}
}
