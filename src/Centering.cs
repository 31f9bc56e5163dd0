/*
 * Each frame, pulls the object back along local x: when it passes min, any entry of points, or
 * max, the attached SpringPosition is enabled and aimed at that bound shifted by half of x.
 */
using UnityEngine;

public class Centering : MonoBehaviour {
    public float max;
    public float[] points;
    public float min;
    public float x;

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
        if(transform.localPosition.x < min) {
            gameObject.GetComponent<SpringPosition>().enabled = true;
            gameObject.GetComponent<SpringPosition>().target = new Vector3(min - x / 2, 0, 0);
        }
        // Later passes overwrite the target, so the last passed point wins, and a max pass
        // overrides them all.
        foreach(float f in points) {
            if(transform.localPosition.x > f) {
                gameObject.GetComponent<SpringPosition>().enabled = true;
                gameObject.GetComponent<SpringPosition>().target = new Vector3(f + x / 2, 0, 0);
            }
        }
        if(transform.localPosition.x > max) {
            gameObject.GetComponent<SpringPosition>().enabled = true;
            gameObject.GetComponent<SpringPosition>().target = new Vector3(max + x / 2, 0, 0);
        }
    }
}
