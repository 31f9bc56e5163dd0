/*
 * Places this object at the first non-Enemy surface on the Default layer found within 20 units
 * along its up axis, plus 0.5, and holds it there every frame. On disable it resets local y to 0,
 * so the next enable measures from the base again.
 */
using UnityEngine;

public class ThreadTopAdjust : MonoBehaviour
{
    private Vector3 m_TopPosition;

    private void OnEnable()
    {
        RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.up, 20.0f, 
                                                1 << LayerMask.NameToLayer("Default"));

        // With no qualifying hit, the object moves the full 20.5 units.
        float minDistance = 20;
        foreach (RaycastHit raycast in hits)
        {
            if (raycast.distance < minDistance && !raycast.collider.CompareTag("Enemy"))
            {
                minDistance = raycast.distance;
            }
        }

        transform.position += transform.up * (minDistance + 0.5f);
        m_TopPosition = transform.position;
    }

    private void OnDisable()
    {
        Vector3 localPos = transform.localPosition;
        localPos.y = 0;
        transform.localPosition = localPos;
    }

    private void Update()
    {
        transform.position = m_TopPosition;
    }
}
