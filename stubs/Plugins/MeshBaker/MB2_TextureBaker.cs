// Stand-in for the MeshBaker plugin: MB2_TextureBaker, which packs the materials of the objects to combine into one atlas.
// No pixels are copied: CreateAtlases only decides where each material goes and records it in textureBakeResults.
using System.Collections.Generic;
using UnityEngine;

public class MB2_TextureBaker : MonoBehaviour
{
    public List<GameObject> objsToMesh = new List<GameObject>();
    public MB2_TextureBakeResults textureBakeResults;
    public Material resultMaterial;

    public List<GameObject> GetObjectsToCombine()
    {
        return objsToMesh;
    }

    // Each distinct material (the renderer's first) gets an equal strip of the atlas, side by side along u.
    public void CreateAtlases()
    {
        if (textureBakeResults == null)
        {
            Debug.LogError("MB2_TextureBaker: textureBakeResults must be set before CreateAtlases.");
            return;
        }
        List<Material> materials = new List<Material>();
        foreach (GameObject go in objsToMesh)
        {
            Renderer r = go != null ? go.GetComponent<Renderer>() : null;
            if (r != null && r.sharedMaterial != null && !materials.Contains(r.sharedMaterial))
            {
                materials.Add(r.sharedMaterial);
            }
        }
        Rect[] rects = new Rect[materials.Count];
        for (int i = 0; i < rects.Length; i++)
        {
            rects[i] = new Rect((float)i / rects.Length, 0, 1f / rects.Length, 1);
        }
        textureBakeResults.materials = materials.ToArray();
        textureBakeResults.prefabUVRects = rects;
        textureBakeResults.resultMaterial = resultMaterial;
    }
}
