using UnityEngine;

public class MB_Example : MonoBehaviour
{
    public MB2_MeshBaker meshbaker;
    public GameObject[] objsToCombine;

    void Start()
    {
        // Add the objects that will be combined. 
        meshbaker.AddDeleteGameObjects(objsToCombine, null);
        // Combine the mesh.
        meshbaker.Apply();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the movement made in Update this frame is copied into
    /// the combined mesh.
    /// </summary>
    void LateUpdate()
    {
        // Copy the position / rotation / scale of the original objects
        // to the versions that were added to the combined mesh.
        meshbaker.UpdateGameObjects(objsToCombine, true);
        meshbaker.Apply(false, true, true, true, false, false, false, false, false);
    }
}
