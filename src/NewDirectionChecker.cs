/*
 * Tracks which way an object moves along its own right axis, using its frame-to-frame position
 * change. The result is exposed as CurrentDirection, +1 or -1, starting at +1.
 */
using UnityEngine;

public class NewDirectionChecker : MonoBehaviour
{
    public int CurrentDirection { get; protected set; }
    private Vector3 m_Displacement;
    private Vector3 m_PreviousPosition;
    private Transform m_Transform;

    private void Start()
    {
        CurrentDirection = 1;
        m_Transform = transform;

        m_PreviousPosition = m_Transform.position;
        m_Displacement = Vector3.zero;
    }

    private void Update()
    {
        m_Displacement = m_Transform.position - m_PreviousPosition;

        // A zero displacement along right keeps the previous direction, so standing still does not
        // reset facing.
        if (Vector3.Dot(m_Displacement, m_Transform.right) != 0)
        {
            CurrentDirection = (int) Mathf.Sign(Vector3.Dot(m_Displacement, m_Transform.right));
        }

        m_PreviousPosition = m_Transform.position;
    }
}
