/*
 * Moves the object along one axis of (5,5,5), swinging between -5 and 5 by sin(time).
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour
{
    public int axis;

    void Update()
    {
        Vector3 v = new Vector3(5, 5, 5);
        v[axis] = v[axis] * Mathf.Sin(Time.time);
        transform.position = v;
    }
}
