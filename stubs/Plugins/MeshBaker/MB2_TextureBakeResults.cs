// Stand-in for the MeshBaker plugin: MB2_TextureBakeResults, the asset that says where each source material sits in the atlas.
using UnityEngine;

public class MB2_TextureBakeResults : ScriptableObject
{
    // materials[i] was packed into prefabUVRects[i] of the atlas, in UV units.
    public Material[] materials = new Material[0];
    public Rect[] prefabUVRects = new Rect[0];
    public Material resultMaterial;

    // The atlas rectangle of a source material; the whole texture when the material was not baked.
    public Rect GetUVRect(Material material)
    {
        for (int i = 0; i < materials.Length && i < prefabUVRects.Length; i++)
        {
            if (materials[i] == material)
            {
                return prefabUVRects[i];
            }
        }
        return new Rect(0, 0, 1, 1);
    }
}
