/*
 * Fades the scene's CameraDeathFade to m_BlackFadeValue when switched on and back to 0 when
 * switched off. The fade is looked up once in DoStart, and if none exists both actions do nothing.
 */
using UnityEngine;

public class FadeToBlackScreenSwitch : Switch 
{
    private CameraDeathFade m_CameraFade;

    public float m_BlackFadeValue = 1.0f;

    protected override void DoStart()
    {
        m_CameraFade = FindObjectOfType<CameraDeathFade>();
    }

    protected override void DoSwitchOn()
    {
		if (m_CameraFade != null)
        {
            m_CameraFade.FadeTo(m_BlackFadeValue);
        }
    }

    protected override void DoSwitchOff()
    {
		if (m_CameraFade != null)
        {
            m_CameraFade.FadeTo(0.0f);
        }
    }
}
