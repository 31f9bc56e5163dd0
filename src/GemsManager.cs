/*
 * Spins gems by writing a Y-axis rotation matrix into the shared material's _RotationMatrix
 * property every frame. The angle is never wrapped: a speed of 90 at a FrameTime of 0.02 adds 1.8
 * degrees.
 */
using UnityEngine;

public class GemsManager : MonoBehaviour
{
    public Material m_SpinningMaterial;
    public float m_RotationSpeed;
    private float m_Angle;
    private Matrix4x4 m_RotationMatrix;

    void Update()
    {
        m_Angle += m_RotationSpeed * FrameTimeManager.FrameTime;
        Quaternion rotation = Quaternion.AngleAxis(m_Angle, Vector3.up);
        m_RotationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);

        m_SpinningMaterial.SetMatrix("_RotationMatrix", m_RotationMatrix);
    }
}
