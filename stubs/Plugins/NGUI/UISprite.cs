// Stand-in for the NGUI plugin (2.x): UISprite, a widget showing one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName = "";

    float m_FillAmount = 1f;

    // The part of the sprite drawn, 0 to 1.
    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); }
    }
}
