// Stand-in for the NGUI plugin (2.x): SpringPosition, pulling the object's local position towards
// target while enabled, faster for a higher strength, and disabling itself once there.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool ignoreTimeScale = true;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        Vector3 position = transform.localPosition;
        // Each second closes all but e^-strength of the gap.
        position = Vector3.Lerp(position, target, 1f - Mathf.Exp(-strength * delta));
        if ((position - target).sqrMagnitude < 0.0001f)
        {
            position = target;
            enabled = false;
        }
        transform.localPosition = position;
    }
}
