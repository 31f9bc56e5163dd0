/// <summary>
/// Holds a fan's settings and on/off state for FanTrigger to read. Without intervals the fan blows
/// constantly. With intervals, IsBlowing flips every m_IntervalTime seconds, starting in the off
/// state.
/// </summary>
public class Fan : Platform
{
    public float m_FanStrength = 20f;
    public float m_FanStrengthRampDown = 1f;
    public float m_FanStrengthVariationAmplitude = 5f;
    public float m_FanStrengthVariationSpeed = 1f;
    public bool m_HasIntervals = true;
    public float m_IntervalTime = 5f;

    bool m_IsBlowing;
    float m_IntervalTimer;

    public bool IsBlowing
    {
        get { return m_IsBlowing; }
    }

    protected override void DoStart()
    {
        if (!m_HasIntervals)
        {
            m_IsBlowing = true;
        }
        else
        {
            m_IntervalTimer = m_IntervalTime;
        }
    }

    protected override void DoUpdate(float deltaTime)
    {
        if (m_HasIntervals)
        {
            m_IntervalTimer -= deltaTime;

            // With m_IntervalTime 5, the fan is off for the first 5 seconds, on for the next 5,
            // then off again. Any time overshot past zero is dropped on reset.
            if (m_IntervalTimer <= 0f)
            {
                m_IsBlowing = !m_IsBlowing;

                m_IntervalTimer = m_IntervalTime;
            }
        }
    }
}
