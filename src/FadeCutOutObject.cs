using UnityEngine;

/// <summary>
/// Turns the cut-out of its renderer's shader on and off for a FadeCutOutSwitch. While it is on,
/// the material draws in the cut-out queue, after ordinary transparents.
/// </summary>
public class FadeCutOutObject : MonoBehaviour
{
	private Material m_Material;
	private int m_InitialRenderQueue;
	
	void Awake()
	{
		// Read here rather than in Start, because the switch's Start disables the cut-out and may
		// run first. Renderer.material gives this renderer its own copy, so objects sharing the
		// material are left alone.
		m_Material = renderer.material;
		m_InitialRenderQueue = m_Material.renderQueue;
	}
	
	public void EnableCutOut(bool enable)
	{
		// The shader reads the flag as a float: 1 on, 0 off.
		m_Material.SetFloat(PropertyConstants.CUT_OUT_ENABLED, enable ? 1.0f : 0.0f);
		m_Material.renderQueue = enable ? RenderQueueConstants.TRANSPARENT_CUT_OUT_RENDER_QUEUE : m_InitialRenderQueue;
	}
}
