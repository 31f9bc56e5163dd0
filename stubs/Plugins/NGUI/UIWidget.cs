// Stand-in for the NGUI plugin (2.x): UIWidget, the base of sprites and labels, keeping their
// colour and alpha. Sizes are the transform's local scale in pixels, as in NGUI 2.x.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }

    // Puts the widget on whole pixels: position and size rounded, depth scale 1.
    public void MakePixelPerfect()
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(scale.x)), Mathf.Max(1f, Mathf.Round(scale.y)), 1f);
    }
}
