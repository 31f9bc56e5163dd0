/*
 * Tints the first child Renderer's material to m_SwitchedOnColor when switched on and back to its
 * starting color when switched off. Materials without a "_Color" property are never touched.
 */
using UnityEngine;

public class ColorChangeSwitchStateHandler : SwitchStateHandler
{
    public Color m_SwitchedOnColor;
    Color m_SwitchedOffColor;
    bool m_RendererHasMainColor;
    Renderer m_Renderer;

    void Start()
    {
        m_Renderer = GetComponentInChildren<Renderer>();

        // The off color is captured here, so it is whatever color the material showed at Start.
        if (m_Renderer.material.HasProperty("_Color"))
        {
            m_RendererHasMainColor = true;
            m_SwitchedOffColor = m_Renderer.material.color;
        }
    }

    public override void UpdateSwitchedOn()
    {
        if (m_RendererHasMainColor)
        {
            m_Renderer.material.color = m_SwitchedOnColor;
        }
    }

    public override void UpdateSwitchedOff()
    {
        if (m_RendererHasMainColor)
        {
            m_Renderer.material.color = m_SwitchedOffColor;
        }
    }
}
