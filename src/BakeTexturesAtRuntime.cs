/*
 * On a button press, builds texture atlases from the target's texture baker into a new results
 * asset and a Diffuse material. It then rebuilds the target's combined mesh from the same objects
 * using those results. The label shows the last timing, which is zero before the first press.
 */
using UnityEngine;

public class BakeTexturesAtRuntime : MonoBehaviour
{
    public GameObject target;

    private float elapsedTime;

    void OnGUI()
    {
        GUILayout.Label("Time to bake textures: " + elapsedTime);
        if (GUILayout.Button("Combine textures & build combined mesh"))
        {
            MB2_MeshBaker meshBaker = target.GetComponent<MB2_MeshBaker>();
            MB2_TextureBaker texBaker = target.GetComponent<MB2_TextureBaker>();
            texBaker.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();
            texBaker.resultMaterial = new Material(Shader.Find("Diffuse"));

            float t = Time.realtimeSinceStartup;
            texBaker.CreateAtlases();
            // Only CreateAtlases is timed; the mesh rebuild below is excluded.
            elapsedTime = Time.realtimeSinceStartup - t;
            meshBaker.ClearMesh();
            meshBaker.textureBakeResults = texBaker.textureBakeResults;
            meshBaker.AddDeleteGameObjects(texBaker.GetObjectsToCombine().ToArray(), null, true, false);
            meshBaker.Apply();
        }
    }
}
