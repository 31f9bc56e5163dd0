// Stand-in for the NGUI plugin (2.x): UISprite, a widget showing one sprite of an atlas by name.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
    // The atlas's sprite sizes in pixels by sprite name, as the atlas would give them; the host
    // fills it. A sprite not in it keeps its size when made pixel-perfect.
    public static readonly Dictionary<string, Vector2> PixelSizes = new Dictionary<string, Vector2>();

    public string spriteName = "";

    float m_FillAmount = 1f;

    // The part of the sprite drawn, 0 to 1.
    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); }
    }

    // Sizes the sprite to its pixels in the atlas and puts it on whole pixels.
    public override void MakePixelPerfect()
    {
        Vector2 size;
        if (spriteName != null && PixelSizes.TryGetValue(spriteName, out size))
        {
            transform.localScale = new Vector3(size.x, size.y, 1f);
        }
        base.MakePixelPerfect();
    }
}
