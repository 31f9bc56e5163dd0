/*
 * Smoothly rotates this object about local Y between m_InitialRotation and m_FlippedRotation,
 * following the facing of a parent character controller, or of a parent NewDirectionChecker when
 * no controller exists.
 */
using UnityEngine;

public class TurnAroundObject : MonoBehaviour {

    public float m_InitialRotation = 0.0f;
    public float m_FlippedRotation = 0.0f;
    public float m_RotationSpeed = 5;
    private bool m_Flipped = false;
    private NewRaycastCharacterController m_Controller;
    private NewDirectionChecker m_DirectionChecker;

	private void Start () {
        m_Controller = GetComponentInParent<NewRaycastCharacterController>();
        if (m_Controller == null) 
        {
            m_DirectionChecker = GetComponentInParent<NewDirectionChecker>();
        }
	}

	private void Update () 
    {
        // With neither source found, updateTime stays 0 and the rotation never changes.
        float updateTime = 0;
        if (m_Controller != null)
        {
            m_Flipped = m_Controller.CurrentDirection != 1;
            // Objects driven by a controller use its RealFrameTime; the others use the shared
            // frame time.
            updateTime = m_Controller.RealFrameTime;
        }
        else if (m_DirectionChecker != null)
        {
            m_Flipped = m_DirectionChecker.CurrentDirection != 1;
            updateTime = FrameTimeManager.FrameTime;
        }

        float wantedRotation = m_Flipped ? m_FlippedRotation : m_InitialRotation;

        Vector3 currentAngles = transform.localEulerAngles; 
        // The lerp factor is m_RotationSpeed times the frame time. For example, 5 × 0.02 = 0.1
        // covers a tenth of the remaining angle each frame, so the turn eases out.
        currentAngles.y = Mathf.Lerp(currentAngles.y, wantedRotation, m_RotationSpeed * updateTime); 
        transform.localEulerAngles = currentAngles;
	}
}
