// Stand-in for the NGUI plugin (2.x): UIImageButton, a button that shows one sprite of target
// when normal, hovered, pressed or disabled (disabled while its collider is).
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool m_Hovered;
    bool m_Pressed;

    public bool isEnabled
    {
        get { return collider == null || collider.enabled; }
    }

    void Start()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
        UpdateImage();
    }

    void OnHover(bool isOver)
    {
        m_Hovered = isOver;
        UpdateImage();
    }

    void OnPress(bool pressed)
    {
        m_Pressed = pressed;
        UpdateImage();
    }

    void UpdateImage()
    {
        if (target == null)
        {
            return;
        }
        string sprite = !isEnabled ? disabledSprite : m_Pressed ? pressedSprite : m_Hovered ? hoverSprite : normalSprite;
        if (!string.IsNullOrEmpty(sprite))
        {
            target.spriteName = sprite;
        }
    }
}
