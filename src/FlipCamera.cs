/*
 * Copies each rendered camera image to its destination through m_FlipMaterial's shader.
 */
using UnityEngine;

public class FlipCamera : MonoBehaviour {

	public Material m_FlipMaterial; //Material with the ShaderFlipCamera

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, m_FlipMaterial);
	}


}
