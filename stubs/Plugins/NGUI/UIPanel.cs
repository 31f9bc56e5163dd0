// Stand-in for the NGUI plugin (2.x): UIPanel, the holder of widgets, keeping the alpha that
// fades all of them.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float m_Alpha = 1f;

    public float alpha
    {
        get { return m_Alpha; }
        set { m_Alpha = Mathf.Clamp01(value); }
    }
}
