/*
 * Movement mode for riding a vehicle, active while the Vehicle property is set and left once it is
 * cleared. Entering disables the character controller, hands the vehicle the character's input and
 * controller, disables the model's colliders and parents the character to the vehicle's mount
 * point. Leaving reverses these steps, restores the original parent and deactivates the vehicle.
 * While riding, DoUpdate pins the character to the mount point and copies the vehicle's hero
 * animation name into the state manager.
 */
using UnityEngine;

public class VehicleMovement : BaseMovement
{
    private Vehicle m_ActualVehicle;
    private Transform m_Parent;
    public ColliderManager m_Model;

    public Vehicle Vehicle { get; set; }

    protected override void DoStart()
    {
        // Remembered so OnExitMovement can return the character to this parent.
        m_Parent = m_Transform.parent;
    }

    protected override bool DoCanEnterMovement()
    {
        return Vehicle != null;
    }

    protected override bool DoCanExitMovement()
    {
        return Vehicle == null;
    }

    protected override void OnEnterMovement()
    {
        m_Controller.IsEnabled = false;
        // Exit only happens once Vehicle is null, so this cached reference is what OnExitMovement
        // uses to undo the mounting.
        m_ActualVehicle = Vehicle;
        // The cast fails unless the input component is a NewSimpleCharacterInput.
        Vehicle.CharacterInput = (NewSimpleCharacterInput)m_Input;
        Vehicle.Controller = m_Controller;

        if (m_ActualVehicle != null)
        {
            m_Model.EnableColliders(false);
            // The vehicle is first placed at the character's position, then the character is
            // seated at its mount point.
            m_ActualVehicle.transform.position = m_Transform.position;
            m_Transform.parent = m_ActualVehicle.MountPoint;
            m_Transform.position = m_ActualVehicle.MountPoint.position;
            m_ActualVehicle.gameObject.SetActive(true);
            m_StateManager.State = CharacterState.IN_VEHICLE;
        }
    }

    protected override void OnExitMovement()
    {
        m_Controller.IsEnabled = true;

        if (m_ActualVehicle != null)
        {
            m_ActualVehicle.CharacterInput = null;
            m_ActualVehicle.Controller = null;
            m_Transform.parent = m_Parent;
            m_ActualVehicle.DisabledByPlayer = true;
            m_ActualVehicle.gameObject.SetActive(false);
            // Points the character's up axis against the controller's gravity, removing any tilt
            // from riding. SetPosition then hands the unparented position to the controller.
            m_Transform.up = -m_Controller.GravityDirection;

            m_Controller.SetPosition(m_Transform.position, true);
            m_ActualVehicle = null;
        }

        m_Model.EnableColliders(true);
        m_StateManager.State = CharacterState.IDLE;
    }

    protected override void DoUpdate()
    {
        // Reset every frame so the character sits exactly on the mount point and faces direction 1
        // relative to it.
        m_Transform.localRotation = Quaternion.identity;
        m_Transform.localPosition = Vector3.zero;
        m_Controller.CurrentDirection = 1;

        if (Vehicle != null)
        {
            m_StateManager.VehicleAnimationName = Vehicle.StateManager.HeroAnimation;
        }
    }
}
