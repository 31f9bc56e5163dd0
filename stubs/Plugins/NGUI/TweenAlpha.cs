// Stand-in for the NGUI plugin (2.x): TweenAlpha, fading the alpha of the object's UIPanel (or
// else its widget) from one value to another.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float m_OwnAlpha = 1f;

    public float alpha
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                return panel.alpha;
            }
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : m_OwnAlpha;
        }
        set
        {
            UIPanel panel = GetComponent<UIPanel>();
            UIWidget widget = GetComponent<UIWidget>();
            if (panel != null)
            {
                panel.alpha = value;
            }
            else if (widget != null)
            {
                widget.alpha = value;
            }
            m_OwnAlpha = Mathf.Clamp01(value);
        }
    }

    protected override void OnUpdate(float factor)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.alpha;
        tween.to = alpha;
        tween.FinishIfInstant();
        return tween;
    }
}
