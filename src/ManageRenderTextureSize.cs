/*
 * Keeps the camera's render texture the same size as the screen. The texture is rebuilt at start
 * and whenever the width or height changes, and the material is pointed at each new texture so it
 * shows the current one.
 */
using UnityEngine;

//Manages resizes of the rendertexture used by the camera.
public class ManageRenderTextureSize : MonoBehaviour {
	
    public Material m_Material;
	
	private RenderTexture m_RenderTexture;
	private Camera        m_Camera;
	
	private Vector2 m_CameraSize;
	
	void Start()
	{
		m_Camera = this.GetComponent<Camera>();
		m_RenderTexture = m_Camera.targetTexture;
		
        ResetRenderTexture();
	}
	
	void Update () 
	{
		if(m_CameraSize.x != Screen.width || m_CameraSize.y != Screen.height)
		{
	        ResetRenderTexture();
		}
	}
	
	
	private void ResetRenderTexture()
	{
		m_CameraSize.x = Screen.width;
		m_CameraSize.y = Screen.height;
		
		// The camera must already have a target texture when Start runs, because the old texture
		// is released here before it is replaced.
		m_RenderTexture.Release();
        m_RenderTexture = new RenderTexture((int)m_CameraSize.x, (int)m_CameraSize.y, 24);
        m_Camera.targetTexture = m_RenderTexture;
        m_Material.mainTexture = m_RenderTexture;		
	}
}
