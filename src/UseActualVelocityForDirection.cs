/*
 * Overrides the controller's CurrentDirection with the sign of the object's actual movement along
 * its right axis each frame.
 */
using UnityEngine;

public class UseActualVelocityForDirection : MonoBehaviour
{
    private NewRaycastCharacterController m_Controller;

    private Vector3 m_PreviousPosition;
    private Transform m_Transform;

    private void Start()
    {
        m_Transform = transform;

        m_PreviousPosition = m_Transform.position;
        m_Controller = GetComponent<NewRaycastCharacterController>();
    }

    private void Update()
    {
        Vector3 displacement = m_Transform.position - m_PreviousPosition;
        float dot = Vector3.Dot(displacement, m_Transform.right); 

        // With no sideways movement, the previous direction is kept.
        if (dot != 0)
        {
            m_Controller.CurrentDirection = (int) Mathf.Sign(dot);
        }

        m_PreviousPosition = m_Transform.position;
    }
}
