/*
 * Fades a model in and out on a cosine-squared cycle. Its colliders are switched off while it is
 * mostly transparent, and a blob shadow projector rises as it fades.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
    public float alphaThreshold = 0.75f;
    public float alphaChangeSpeed = 0.5f;

    public Projector blobShadow;
    public float blobShadowMovementY = 0.3f;
    private float blobShadowStartY;

    private Collider[] colliders;
    private SkinnedMeshRenderer[] meshRenderers;

    void Start()
    {
        meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        colliders = GetComponentsInChildren<Collider>();

        if (blobShadow)
        {
        	blobShadowStartY = blobShadow.transform.position.y;
        }
    }

    void LateUpdate()
    {
        // Everything is skipped when Start found no skinned meshes.
        if (meshRenderers.GetLength(0) != 0)
        {
            // Squaring the cosine keeps alpha between 0 and 1. With alphaChangeSpeed 0.5 the cycle
            // repeats every 2π seconds, about 6.3 s.
            float alpha = Mathf.Pow(Mathf.Cos(Time.time * alphaChangeSpeed), 2);
            foreach (SkinnedMeshRenderer bodyPart in meshRenderers)
            {
                // Renderer.materials returns per-renderer material instances, so the fade changes
                // only this object.
                foreach (Material material in bodyPart.materials)
                {
                    Color color = material.color;
                    color.a = alpha;
                    material.color = color;
                }
            }

			// Colliders are solid only at or above alphaThreshold, 0.75 by default.
			if (alpha < alphaThreshold)
			{
				foreach (Collider col in colliders)
				{
					col.enabled = false;
				}
			}
			else
			{
				foreach (Collider col in colliders)
				{
					col.enabled = true;
				}
			}

			if (blobShadow)
			{
				Vector3 tempPos = blobShadow.transform.position;
				// The shadow rises by up to blobShadowMovementY at alpha 0 and returns to its
				// start height at alpha 1.
				tempPos.y = blobShadowStartY + (1 - alpha) * blobShadowMovementY;
				blobShadow.transform.position = tempPos;
			}
        }
    }
}
