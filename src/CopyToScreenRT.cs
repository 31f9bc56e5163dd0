/*
 * With deferred lighting, OnPreRender records the render target active before rendering, and
 * OnRenderImage copies the image into it when formats match, then always passes the image on to
 * dest.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyToScreenRT : MonoBehaviour
{
	RenderTexture activeRT;

	void OnPreRender ()
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredLighting)
			activeRT = RenderTexture.active;
		else
			activeRT = null;
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredLighting && activeRT)
		{
			if (src.format == activeRT.format)
				Graphics.Blit(src, activeRT);
			else
				Debug.LogWarning("Cant resolve texture, because of different formats!");
		}
		Graphics.Blit(src, dest);
	}
}
