/*
 * Runs each image this camera renders through m_BlendMaterial's shader on its way to the
 * destination target.
 */
using UnityEngine;

public class BlendUICamera : MonoBehaviour 
{
	// Postprocessing material.
	public Material m_BlendMaterial;

	private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destinationTexture)
	{
		Graphics.Blit(sourceTexture, destinationTexture, m_BlendMaterial);
	}
	
}
