/*
 * Plays a squash-and-recover effect on this transform. StartSquash eases scale and local position
 * from the initial pose to the squashed pose. StopSquash steps through each overshoot pose in turn
 * and then eases back to the initial pose. Update drives every leg with a cosine ease over the
 * current duration and, when an overshoot leg ends, chains the next one through
 * SetUpNextOvershoot. Child Animation components are disabled by StartSquash and re-enabled by
 * StopSquash.
 */
using UnityEngine;

public class SquashPlayer : MonoBehaviour
{
    public float m_SquashedTransitionTime = 0.1f;
    public float m_UnsquashedTransitionTime = 0.2f;
    public Vector3 m_SquashedLocalScale;
    public Vector3 m_SquashedLocalPosition;
    public Vector3[] m_OvershootLocalScales;
    public Vector3[] m_OvershootLocalPositions;
    public float[] m_OvershotTransitionTimes;
    
    private int m_CurrentOvershoot;
    private float m_Timer;
    private Vector3 m_InitialLocalScale;
    private Vector3 m_InitialLocalPosition;
    private Vector3 m_StartLocalScale;
    private Vector3 m_StartLocalPosition;
    private Vector3 m_TargetLocalScale;
    private Vector3 m_TargetLocalPosition;
    private float m_CurrentTransitionDuration;
    private Transform m_Transform;
    private Animation[] m_Animations;
    private bool m_Overshooting;

    private void Start()
    {
        m_Transform = transform;
        m_InitialLocalScale = m_Transform.localScale;
        m_InitialLocalPosition = m_Transform.localPosition;
        m_Animations = GetComponentsInChildren<Animation>();
    }

    private void Update()
    {
        if (m_Timer > 0)
        {
            m_Timer -= FrameTimeManager.FrameTime;

            if (m_Timer < 0)
            {
                m_Timer = 0;
            }

            // The factor runs from 0 to 1 as the timer falls. With duration 0.2 and 0.1 left,
            // cos(pi/2) = 0 gives 0.5, halfway between start and target.
            float factor = (1f + Mathf.Cos(Mathf.PI * m_Timer / m_CurrentTransitionDuration)) * 0.5f;
            m_Transform.localPosition = Vector3.Lerp(m_StartLocalPosition, m_TargetLocalPosition, factor);
            m_Transform.localScale = Vector3.Lerp(m_StartLocalScale, m_TargetLocalScale, factor);

            // Only overshoot legs chain. The final leg back to the initial pose just ends, with
            // m_Overshooting false.
            if (m_Timer <= 0 && m_Overshooting)
            {
                SetUpNextOvershoot();
            }
        }
    }

    /// <summary>
    /// The squash leg starts from the initial pose, not the current one, so a squash begun
    /// mid-recovery jumps back to the initial pose first.
    /// </summary>
    public void StartSquash()
    {
        m_Timer = m_SquashedTransitionTime;
        m_StartLocalScale = m_InitialLocalScale;
        m_StartLocalPosition = m_InitialLocalPosition;
        m_TargetLocalScale = m_SquashedLocalScale;
        m_TargetLocalPosition = m_SquashedLocalPosition;
        m_CurrentTransitionDuration = m_SquashedTransitionTime;

        foreach (Animation animation in m_Animations)
        {
            animation.enabled = false;
        }
    }

    public void StopSquash()
    {
        // Starting at -1 makes SetUpNextOvershoot use index 0. That leg runs from the current
        // target, the squashed pose, to the first overshoot pose.
        m_CurrentOvershoot = -1;
        SetUpNextOvershoot();

        foreach (Animation animation in m_Animations)
        {
            animation.enabled = true;
        }
    }

    private void SetUpNextOvershoot()
    {
        m_StartLocalScale = m_TargetLocalScale;
        m_StartLocalPosition = m_TargetLocalPosition;
        m_CurrentOvershoot++;

        // The three overshoot arrays are read at the same index, so the scale and position arrays
        // are indexed as far as m_OvershotTransitionTimes reaches. An empty times array sends
        // StopSquash straight back to the initial pose.
        if (m_CurrentOvershoot < m_OvershotTransitionTimes.Length)
        {
            m_TargetLocalScale = m_OvershootLocalScales[m_CurrentOvershoot];
            m_TargetLocalPosition = m_OvershootLocalPositions[m_CurrentOvershoot];
            m_CurrentTransitionDuration = m_OvershotTransitionTimes[m_CurrentOvershoot];
            m_Overshooting = true;
        }
        else
        {
            m_TargetLocalScale = m_InitialLocalScale;
            m_TargetLocalPosition = m_InitialLocalPosition;
            m_CurrentTransitionDuration = m_UnsquashedTransitionTime;
            m_Overshooting = false;
        }

        // A zero duration leaves m_Timer at zero, so Update never applies that leg.
        m_Timer = m_CurrentTransitionDuration;
    }
}
