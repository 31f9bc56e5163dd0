/*
 * Before each render, blits the material's texture fullscreen through that material.
 */
using UnityEngine;

public class BlitBackground : MonoBehaviour {

	public Material m_BackgroundRenderMaterial;

	void OnPreRender () {
		Graphics.Blit (m_BackgroundRenderMaterial.mainTexture, null as RenderTexture, m_BackgroundRenderMaterial);
	}
}
