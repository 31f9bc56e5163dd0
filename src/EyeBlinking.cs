/*
 * Animates an eye's vertical scale through a blink cycle driven by one countdown timer: wait,
 * close over the blinking time, reopen over the same time, then wait again. Sleep closes the eye
 * and holds it shut until woken, when it reopens.
 */
using UnityEngine;

public class EyeBlinking : MonoBehaviour
{
	public float m_TimeBetweenBlinks = 2.3f;
	public float m_BlinkingTime = 0.2f;
	
	public float m_SleepScale = 0.1f;
	
	/// <summary>
	/// Starting at zero means the first Update goes negative and begins a blink at once.
	/// </summary>
	float m_Timer = 0.0f;
	float m_OpenScale;
	bool m_IsBlinking = false;
	bool m_IsOpening = false;
	bool m_IsSleeping = false;
	
	public bool IsSleeping
	{
		get
		{
			return m_IsSleeping;
		}
	}
	
	void Start()
	{
		m_OpenScale = transform.localScale.y;
	}
	
	void Update()
	{
		m_Timer -= FrameTimeManager.FrameTime;
		if(m_IsSleeping || m_IsBlinking || m_IsOpening)
		{
			float toScale = m_IsBlinking ? 0.0f : m_OpenScale;
			float fromScale = m_IsBlinking ? m_OpenScale : 0.0f;
			// Clamping keeps the lerp inside the blink range once the timer has gone negative.
			float t = Mathf.Clamp(m_Timer, 0.0f, m_BlinkingTime);
			// progress runs from 0 to 1 as the timer counts down. Example: blinking time 0.2 and timer
			// 0.05 give progress 0.75.
			float progress = Mathf.Clamp01(t / m_BlinkingTime);
			progress = 1 - progress;
			Vector3 localScale = transform.localScale;
			localScale.y = Mathf.Lerp(fromScale, toScale, progress);
			transform.localScale = localScale;
		}

		if(m_Timer < 0)
		{
			if(m_IsSleeping)
			{
				// Pinned at zero so progress stays 1 and a sleeping eye holds its closed scale.
				m_Timer = 0.0f;
			}
			else
			{
				if(m_IsBlinking)
				{
					m_IsBlinking = false;
					m_IsOpening = true;
					m_Timer = m_BlinkingTime;
				}
				else if(m_IsOpening)
				{
					m_IsBlinking = false;
					m_IsOpening = false;
					m_Timer = m_TimeBetweenBlinks;
				}
				else
				{
					m_IsBlinking = true;
					m_IsOpening = false;
					m_Timer = m_BlinkingTime;
				}
			}
		}
	}
	
	public void Sleep(bool isSleeping)
	{
		if(m_IsSleeping != isSleeping)
		{
			m_IsSleeping = isSleeping;
			m_IsBlinking = isSleeping;
			m_IsOpening = !isSleeping;
			// Restarting the timer makes falling asleep or waking animate over one blinking time
			// instead of jumping.
			m_Timer = m_BlinkingTime;
		}
	}
}
