using UnityEngine;

public class OrthograficSortMode : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Sorts transparent objects by depth along the view direction, not distance from the
        // camera.
        camera.transparencySortMode = TransparencySortMode.Orthographic;
    }
}
