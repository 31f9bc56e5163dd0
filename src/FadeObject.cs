using UnityEngine;

/// <summary>
/// Fades the alpha of its renderer's material to m_FadedAlpha when a FadeSwitch starts the fade,
/// and back to the alpha it had at load when the fade ends. m_FadeTime must be above zero.
/// </summary>
public class FadeObject : MonoBehaviour
{
	public float m_FadeTime = 0.5f;
	public float m_FadedAlpha = 0.0f;
	
	private float m_FadeTimer;
	private float m_OriginAlpha;
	private float m_TargetAlpha;
	private float m_InitialAlpha;
	
	private Renderer m_Renderer;
	private Color m_CurrentColor;
	
	void Awake()
	{
		// Read here rather than in Start, because the switch's Start ends the fade and may run
		// first.
		m_Renderer = renderer;
		m_CurrentColor = m_Renderer.material.color;
		m_InitialAlpha = m_CurrentColor.a;
	}
	
	void Update()
	{
		if (m_FadeTimer > 0)
		{
			m_FadeTimer -= FrameTimeManager.FrameTime;
			
			float fade = Mathf.Clamp01(m_FadeTimer / m_FadeTime);
			
			// Cosine easing, as in CameraDeathFade: the ratio runs from 1 to 0 and the blend from 0
			// to 1, slow at both ends.
			fade = (Mathf.Cos(fade * Mathf.PI) + 1.0f) * 0.5f;
			
			m_CurrentColor.a = Mathf.Lerp(m_OriginAlpha, m_TargetAlpha, fade);
			m_Renderer.material.color = m_CurrentColor;
		}
	}
	
	public void StartFade()
	{
		FadeTo(m_FadedAlpha);
	}
	
	public void EndFade()
	{
		FadeTo(m_InitialAlpha);
	}
	
	private void FadeTo(float targetAlpha)
	{
		// Starting from the current alpha lets a fade be reversed midway without a jump.
		m_OriginAlpha = m_CurrentColor.a;
		m_TargetAlpha = targetAlpha;
		m_FadeTimer = m_FadeTime;
	}
}
