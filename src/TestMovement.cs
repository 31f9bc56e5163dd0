/*
 * Passes the fixed m_Velocity from the inspector to the NewRaycastCharacterController's Move every
 * frame.
 */
using UnityEngine;

public class TestMovement : MonoBehaviour
{
    public Vector2 m_Velocity;

    private NewRaycastCharacterController m_Controller;

    private void Start()
    {
        m_Controller = GetComponent<NewRaycastCharacterController>();
    }

    private void Update()
    {
        m_Controller.Move(m_Velocity);
    }
}
