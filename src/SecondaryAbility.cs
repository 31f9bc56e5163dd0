/*
 * Base component that watches the vehicle's m_VehicleBooster input and calls start and end hooks
 * on its rising and falling edges. It also ends the ability when the vehicle has no character
 * input. Each frame it then calls exactly one update hook, so the end hook always runs before the
 * first disabled update. DoStart runs from Start after the vehicle lookup.
 */
using UnityEngine;

public class SecondaryAbility : MonoBehaviour 
{
    private bool m_SecondaryEnabled;

    private Vehicle m_Vehicle;

    private void Start()
    {
        m_Vehicle = GetComponent<Vehicle>();

        DoStart();
    }

    protected virtual void DoStart()
    {

    }

    private void Update()
    {
        if (m_Vehicle.CharacterInput)
        {
            if (m_SecondaryEnabled == false && m_Vehicle.CharacterInput.m_VehicleBooster == true)
            {
                StartSecondaryAbility();
            }
            else if (m_SecondaryEnabled == true && m_Vehicle.CharacterInput.m_VehicleBooster == false)
            {
                EndSecondaryAbility();
            }
        }
        else if (m_SecondaryEnabled == true)
        {
            EndSecondaryAbility();
        }

        if (m_SecondaryEnabled)
        {
            DoUpdateSecondaryEnabled();
        }
        else
        {
            DoUpdateSecondaryDisabled();
        }
    }

    #region Common

    protected virtual void DoUpdateSecondaryEnabled()
    {
    }

    protected virtual void DoUpdateSecondaryDisabled()
    {
    }

    #endregion

    #region Activate secondary ability.

    private void StartSecondaryAbility()
    {
        // The flag is set before the hook, so subclasses see the new state inside it.
        m_SecondaryEnabled = true;

        DoStartSecondaryAbility();
    }

    protected virtual void DoStartSecondaryAbility()
    {

    }

    #endregion

    #region End secondary ability.

    private void EndSecondaryAbility()
    {
        // Cleared before the hook, matching the start order.
        m_SecondaryEnabled = false;

        DoEndSecondaryAbility();
    }

    protected virtual void DoEndSecondaryAbility()
    {

    }

    #endregion
}
