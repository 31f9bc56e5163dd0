// Stand-in for the NGUI plugin (2.x): UITweener, the base of TweenAlpha and TweenScale, running
// a factor from 0 to 1 over duration seconds while enabled: once (then it disables itself), in
// a loop, or back and forth. It runs on unscaled time unless ignoreTimeScale is off, so menus
// animate while the game is paused.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public bool ignoreTimeScale = true;

    float m_Factor;
    float m_Direction = 1f;

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        m_Factor += duration > 0f ? m_Direction * delta / duration : m_Direction;
        if (style == Style.Once && (m_Factor >= 1f || m_Factor <= 0f))
        {
            m_Factor = Mathf.Clamp01(m_Factor);
            Sample(m_Factor);
            enabled = false;
            return;
        }
        if (style == Style.Loop && m_Factor > 1f)
        {
            m_Factor -= Mathf.Floor(m_Factor);
        }
        else if (style == Style.PingPong && (m_Factor > 1f || m_Factor < 0f))
        {
            m_Factor = m_Factor > 1f ? 2f - m_Factor : -m_Factor;
            m_Direction = -m_Direction;
            m_Factor = Mathf.Clamp01(m_Factor);
        }
        Sample(m_Factor);
    }

    void Sample(float factor)
    {
        OnUpdate(Mathf.Clamp01(factor));
    }

    protected abstract void OnUpdate(float factor);

    // Finds or adds the tweener on go and starts it from its beginning, once, over duration.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tweener = go.GetComponent<T>();
        if (tweener == null)
        {
            tweener = go.AddComponent<T>();
        }
        tweener.style = Style.Once;
        tweener.duration = duration;
        tweener.m_Factor = 0f;
        tweener.m_Direction = 1f;
        tweener.enabled = true;
        return tweener;
    }

    // A zero duration puts the end value on at once.
    protected void FinishIfInstant()
    {
        if (duration <= 0f)
        {
            m_Factor = 1f;
            Sample(1f);
            enabled = false;
        }
    }
}
