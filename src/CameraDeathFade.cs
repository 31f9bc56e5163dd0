/*
 * Fades this renderer's alpha to opaque when the player dies and to clear on respawn, using a
 * cosine ease over m_FadeTime. A finished fade to opaque sends one death-screen-black event, and
 * the glow camera is on only while alive with alpha above 0.75.
 */
using UnityEngine;

public class CameraDeathFade : MonoBehaviour 
{
    public float m_FadeTime = 0.5f;
    private float m_FadeTimer = 0;

    private float m_OriginFade;
    private float m_TargetFade;

    private Renderer m_Renderer;
    private Color m_CurrentColor;

    private GameEvent m_Event;
    private GameEventData m_Data;

    private Camera m_GlowInTheDarkCamera;

	private bool m_Dead = false;

    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
        m_CurrentColor = m_Renderer.material.color;
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerDied, ReceiveDeathEvent);
		EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, ReceiveRespawnEvent);
        m_Event = new GameEvent();
        m_Data = new GameEventData();
        m_Event.m_Type = GameEventType.e_DeathScreenBlack;
        m_Event.m_Data = m_Data;
        m_GlowInTheDarkCamera = GameObject.Find("GlowInTheDarkCamera").GetComponent<Camera>();
		// Setting the origin after FadeTo makes the first fade run from opaque to clear, whatever
		// alpha the material starts with.
		FadeTo (0);
		m_OriginFade = 1;
    }

    void Update()
    {
        if (m_FadeTimer > 0)
        {
            m_FadeTimer -= RaycastCharacterController.FrameTime;

            float fade = m_FadeTimer / m_FadeTime;
            fade = Mathf.Clamp01(fade);

            // fade runs from 1 to 0, which maps to weights from 0 to 1; at halfway cos(π/2) is 0,
            // so alpha is midway.
            fade = (Mathf.Cos(fade * Mathf.PI) + 1.0f) * 0.5f;

            m_CurrentColor.a = Mathf.Lerp(m_OriginFade, m_TargetFade, fade);

            m_Renderer.material.color = m_CurrentColor;

            // Only a finished fade to 0 gives exactly zero, which hides the renderer.
            if (m_CurrentColor.a == 0)
            {
                m_Renderer.enabled = false;
            }
            else
            {
                m_Renderer.enabled = true;
            }

            if (m_FadeTimer <= 0 && m_TargetFade == 1)
            {
                EventManager.Instance.SendEvent(m_Event);
            }
        }
        if (!m_Dead && m_CurrentColor.a > 0.75f)
        {
            m_GlowInTheDarkCamera.enabled = true;
        }
        else
        {
            m_GlowInTheDarkCamera.enabled = false;
        }
    }

    public void ReceiveDeathEvent(GameEventData data)
    {
        m_Dead = true;
        FadeTo(1);
    }

	public void ReceiveRespawnEvent(GameEventData data)
	{
		m_Dead = false;
		FadeTo(0);
	}

    public void FadeTo(float targetFade)
    {
        // Starting from the current alpha lets an interrupted fade turn back smoothly.
        m_OriginFade = m_CurrentColor.a;
        m_TargetFade = targetFade;
        m_FadeTimer = m_FadeTime;
    }
}
