/*
 * Fades a renderer out when the LifeTime found on this object or a parent reports death. The death
 * callback swaps in the transparent material and starts a countdown of m_FadeOutTime. Update
 * lowers alpha along a cosine curve and calls Kill when the countdown ends. OnEnable restores the
 * original material so a reused object starts opaque.
 */
using UnityEngine;

public class DisappearOnDeath : MonoBehaviour
{
    public Material m_TransparentMaterial;
    public float m_FadeOutTime = 1;

	private Material m_OriginalMaterial;
	private Renderer m_Renderer;
    private float m_Timer;
    private Color m_Color;
    private LifeTime m_LifeTime;
	
	private void OnEnable()
	{
		// Skipped on the first enable, which runs before Start has captured the original material.
		if (m_OriginalMaterial != null)
		{
			m_Renderer.material = m_OriginalMaterial;
		}
	}
	
	private void Start()
	{
        m_LifeTime = GetComponent<LifeTime>();

        if (m_LifeTime == null)
        {
            m_LifeTime = GetComponentInParent<LifeTime>();
        }

        if (m_LifeTime != null)
        {
            m_LifeTime.RegisterDeathEventListener(DeathEvent);
        }
		
		m_Renderer = GetComponent<Renderer>();
		m_OriginalMaterial = m_Renderer.material;
        m_Color = m_OriginalMaterial.color;
	}
	
	private void Update()
	{
		if (m_Timer > 0)
		{
            m_Timer -= FrameTimeManager.FrameTime;

            if (m_Timer <= 0)
            {
                m_Timer = 0;
                m_LifeTime.Kill();
            }

            // Cosine ease. With the timer equal to the fade time, cos(pi) = -1 gives factor 0 and
            // alpha 1. At half the time, cos(pi/2) = 0 gives 0.5. At zero, factor is 1 and alpha
            // is 0.
            float factor = (1f + Mathf.Cos(Mathf.PI * m_Timer / m_FadeOutTime)) * 0.5f;
            m_Color.a = Mathf.Lerp(1, 0, factor);
            m_Renderer.material.color = m_Color;
        }
    }

    private void DeathEvent()
    {
        m_Timer = m_FadeOutTime;
        m_Renderer.material = m_TransparentMaterial;
    }
}
