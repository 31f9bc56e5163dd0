/*
 * Every frame, even in the editor, scales the material's main texture tiling by this object's
 * world X and Z scale, and offsets it by minus half that tiling.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Grid : MonoBehaviour {
    public float m_InitialTiling;
    public Material m_GridMaterial;

    void Update() {
        m_GridMaterial.SetTextureScale("_MainTex", new Vector2(m_InitialTiling * transform.lossyScale.x, m_InitialTiling * transform.lossyScale.z));
        // For example, tiling 4 on a scale-3 object gives scale 12 and offset -6.
        float offsetX = -0.5f * m_InitialTiling * transform.lossyScale.x;
        float offsetZ = -0.5f * m_InitialTiling * transform.lossyScale.z;
        m_GridMaterial.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetZ));
    }
}
