// Stand-in for the NGUI plugin (2.x): UISlider, keeping the slider's value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float m_Value = 1f;

    // Where the thumb stands, 0 to 1.
    public float sliderValue
    {
        get { return m_Value; }
        set { m_Value = Mathf.Clamp01(value); }
    }
}
