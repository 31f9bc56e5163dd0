/*
 * Flight movement: each velocity axis is lerped toward input × m_Speed at rate m_Acceleration ×
 * frame time. For example, velocity 0, target 10, acceleration 5 and a 0.02 s frame give t 0.1 and
 * velocity 1. Lerp clamps t at 1, so a large rate snaps straight to the target.
 */
using System;
using UnityEngine;

public class SimpleFlightMovement : BaseMovement
{
    [Serializable]
    public class FlightDetails
    {
        public float m_Speed;
        public float m_Acceleration;
    }

    public FlightDetails m_FlightDetails;

    protected override void CalculateHorizontalVelocity()
    {
        m_Velocity.x = Mathf.Lerp(m_Velocity.x, m_Input.MoveVector.x * m_FlightDetails.m_Speed, m_FlightDetails.m_Acceleration * m_Controller.RealFrameTime);
    }

    protected override void CalculateVerticalVelocity()
    {
        m_Velocity.y = Mathf.Lerp(m_Velocity.y, m_Input.MoveVector.y * m_FlightDetails.m_Speed, m_FlightDetails.m_Acceleration * m_Controller.RealFrameTime);
    }
}
