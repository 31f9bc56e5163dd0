/*
 * Trigger volume under a Fan that pushes player characters along the fan's up axis while it blows.
 * On each physics stay step it computes a strength that falls off with height above the fan and
 * wobbles with the cosine of a timer driven by the fan's variation speed. Old-style controllers
 * also lose double jump while inside and get it back on exit.
 */
using UnityEngine;

public class FanTrigger : MonoBehaviour
{
    Fan m_Fan;
    float m_Timer;
    bool m_DoubleJumpBuffer;
    bool m_DoubleJumpDisabled;
    ColliderObjectsManager m_ColliderObjectsManager;

    void Start()
    {
        // The fan must be on the immediate parent. Without one, every handler here does nothing.
        m_Fan = transform.parent.GetComponent<Fan>();
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
    }

    void Update()
    {
        if (m_Fan != null)
        {
            // Scaling by the variation speed makes Cos(m_Timer) complete one cycle every 2π
            // divided by that speed, in seconds of frame time.
            m_Timer += FrameTimeManager.FrameTime * m_Fan.m_FanStrengthVariationSpeed;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (m_Fan != null && m_Fan.IsBlowing)
        {
            RaycastCharacterController controller;
            controller = collider.GetComponent<RaycastCharacterController>();

            if (controller != null)
            {
                // Double jump is disabled inside a blowing fan and restored on exit, even if the
                // fan has stopped blowing by then.
                m_DoubleJumpBuffer = controller.jump.canDoubleJump;
                m_DoubleJumpDisabled = true;
                controller.jump.canDoubleJump = false;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // m_DoubleJumpDisabled lets the exit handler restore double jump even if the fan stopped
        // blowing while the character was inside.
        if (m_Fan != null && (m_Fan.IsBlowing || m_DoubleJumpDisabled))
        {
            RaycastCharacterController controller;
            controller = collider.GetComponent<RaycastCharacterController>();

            if (controller != null)
            {
                controller.jump.canDoubleJump = m_DoubleJumpBuffer;
                m_DoubleJumpDisabled = false;
            }
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (m_Fan != null && m_Fan.IsBlowing)
        {
            MonoBehaviour controller = GetPlayer(collider);

            if (controller != null)
            {
                // This is the offset from the fan to the player in the fan's local space, so y is
                // the distance along the fan's axis.
                Vector3 yScaled = m_Fan.transform.InverseTransformDirection(controller.transform.position - m_Fan.transform.position);
                // Example: strength 20, ramp-down 1, height 8, amplitude 5 and Cos 0.5 give 20 - 8
                // + 2.5 = 14.5. Higher up, the value reaches zero or below and the push is skipped
                // entirely.
                float yStrength =
                    m_Fan.m_FanStrength - (m_Fan.m_FanStrengthRampDown * yScaled.y) +
                    m_Fan.m_FanStrengthVariationAmplitude * Mathf.Cos(m_Timer);
                if (yStrength > 0f)
                {
                    Vector3 upApplied = yStrength * m_Fan.transform.up;
                    // Old controllers have the push added to their stored velocity on every stay
                    // step. New controllers have AddedVelocity replaced by the push instead.
                    if(controller is RaycastCharacterController)
                    {
                        var characterController = (RaycastCharacterController)controller;
                        var newVelocity = characterController.Velocity;
                        newVelocity.x += upApplied.x;
                        newVelocity.y += upApplied.y;
                        characterController.Velocity = newVelocity;
                    }
                    else
                    {
                        var characterController = (NewRaycastCharacterController)controller;
                        characterController.AddedVelocity = upApplied;
                    }
                    // The depth component is outside the 2D velocity, so it is applied as a direct
                    // translation scaled by the frame time.
                    controller.transform.Translate(0f, 0f, upApplied.z * Time.deltaTime);
                }
            }
        }
    }

    MonoBehaviour GetPlayer(Collider playerCollider)
    {
        return m_ColliderObjectsManager.GetColliderComponent<HitBox>(playerCollider).Hero;
    }
}
