using UnityEngine;
using System.Collections;

public class MB_DynamicAddDeleteExample : MonoBehaviour
{
    public GameObject prefab;

    private MB2_MeshBaker mbd;
    private GameObject[] objs;
    private System.Collections.Generic.List<GameObject> objsInCombined = new System.Collections.Generic.List<GameObject>();

    void Start()
    {
        // A MB2_MeshBaker must be on this same object.
        mbd = GetComponent<MB2_MeshBaker>();
        
        // Generate a large grid of objects.
        int DIM = 25;
        // 25 × 25 gives 625 objects. The 9-unit spacing spans 0 to 216 on both x and z.
        GameObject[] objsToCombine = new GameObject[DIM * DIM];
        for (int i = 0; i < DIM; i++)
        {
            for (int j = 0; j < DIM; j++)
            {
                GameObject g = (GameObject)Instantiate(prefab);
                // The object with the MeshRenderer is what gets combined, which may be a child
                // rather than the prefab root. The prefab needs a MeshRenderer on itself or on a
                // child.
                objsToCombine[i * DIM + j] = g.GetComponentInChildren<MeshRenderer>().gameObject;
                g.transform.position = new Vector3(9 * i, 0, 9 * j);
                // Put a third of them into the list of objsInCombined. 
                if ((i * DIM + j) % 3 == 0) objsInCombined.Add(objsToCombine[i * DIM + j]);
            }
        }
        
        // Add the objects to mesh combiner.
        mbd.AddDeleteGameObjects(objsToCombine, null);
        mbd.Apply();
        objs = objsInCombined.ToArray(); // convert to array for efficiency

        // Remove and add the objects every 1.5 seconds.
        StartCoroutine(largeNumber());
    }


    /// <summary>
    /// The loop runs until this component's object is disabled or destroyed, which stops the
    /// coroutine.
    /// </summary>
    IEnumerator largeNumber()
    {
        // Repeat forever
        while (true)
        {
            // Waits are in scaled time, so at timeScale 1.2 each wait lasts about 1.25 real
            // seconds.
            yield return new WaitForSeconds(1.5f);
            // Remove the objsInCombined from the combined mesh. 
            mbd.AddDeleteGameObjects(null, objs);
            mbd.Apply(true, true, true, true, true, false, false, false, false);

            yield return new WaitForSeconds(1.5f);
            // add the objsInCombined to the combined mesh again. 
            mbd.AddDeleteGameObjects(objs, null);
            mbd.Apply(true, true, true, true, true, false, false, false, false);
        }
    }

}
