using UnityEngine;

/// <summary>
/// A UI button that reports its action to the UIManager
/// </summary>
public class Button : MonoBehaviour
{
    // This enumerates all the types of UI actions possible
    public enum ButtonAction
    {
        e_Cloth,
        e_Pause,
        e_ComicBook,
        e_Profile,
        e_SplashButton,
        e_Accessory,
        e_ClothingScheme,
        e_DressingRoomOK,
        e_DeleteProfile,
        e_Settings,
        e_SettingsBack,
        e_PauseBack,
        e_SettingsOK,
        e_FullScreen,
        e_ScreenResolution,
        e_SettingsDefault,
        e_BackToTitle,
        e_QuitGame,
        e_KeyboardControls,
        e_SliderThumb,
        e_BackToMap,
        e_ControlsBack,
        e_ControlsOK,
        e_ControlsDefault,
        e_KeyMappingButton,
        e_ComicBack,
        e_ComicPageFlip,
        e_ComicMagnifyingGlass,
        e_GamepadControls,
        e_Quality,
        e_BackgroundDepthOfField,
        e_AdvancedVideo,
        e_AdvancedVideoBack,
        e_AdvancedVideoOK,
        e_AdvancedVideoDefault,
        e_RestartFromCheckpoint,
        e_ForegroundDepthOfField
    };

    // Pointer to our overlord
    private UIManager m_UIManager;

    // the button's action
    public ButtonAction m_ButtonAction;

    // for profile and accessory store
    public string m_ProfileName;
    public string m_AccessoryType;
    public string m_AccessoryName;

    // for clothing schemes
    public string m_ClothingSchemeName;

    /// <summary>
    /// When set, the parent transform is scaled instead of this one, and the normal scale is read
    /// from the parent.
    /// </summary>
    public bool m_RescaleParent;

    // whether or not it's highlighted
    private bool m_IsHighlighted;
    /// <summary>
    /// Highlight pulse flags. The button grows to the highlighted scale, shrinks back to normal
    /// once, then grows again and stays highlighted until unhighlighted.
    /// </summary>
    private bool m_HasScaledUp;
    private bool m_HasScaledDown;

    // normal scale of the button - not highlighted
    private Vector3 m_NormalScale;

    // the scale Vector3 of the button when it's highlighted
    private Vector3 m_HighlightedScale;

    private Color m_CameraBackgroundColorNormal;
    public Color m_CameraBackgroundColorDeletingMode;

    // Swiping buttons
    public Button m_ButtonAbove;
    public Button m_ButtonBelow;
    public Button m_ButtonLeft;
    public Button m_ButtonRight;

    // Direction of flipping
    private int m_FlipDirection;

    // Button sounds
    public AudioClip m_ButtonHoveredSound;
    public AudioClip m_ButtonExitedSound;
    public AudioClip m_ButtonClickedSound;

    // Gameobjects to toggle 
    private GameObject m_BackgroundObject;
    private GameObject m_NameObject;

    // Store references to necessary components
    private UISprite m_Sprite;
    private UILabel m_Label;
    private UIImageButton m_ImageButton;
    private BoxCollider m_BoxCollider;

    // The scale multiplier of the button when highlighted
    private float m_HighlightScaleMultiplier = 1.05f;

    // How fast should the buttons transition between scales
    private float m_ResizeSpeed = 15.0f;

    /// <summary>
    /// Fraction of the target scale treated as close enough. With normal 1 and highlighted 1.05 at
    /// 0.01, growing ends above 1.0395 and shrinking ends below 1.01.
    /// </summary>
    public float m_ScalePercentageThreshold = 0.01f;

    public Color m_HoveredColor = Color.white;
    public Color m_PressedColor = Color.white;

    public int FlipDirection
    {
        get { return m_FlipDirection; }
    }

    // Use this for initialization
    void Start()
    {
        // Captured once here so UpdateButtonDelete can put the camera back to this color when
        // leaving deleting mode.
        m_CameraBackgroundColorNormal = Camera.main.backgroundColor;

        // Get our overlord
        m_UIManager = UIManager.Instance;

        // Tell overlord who is boss
        m_UIManager.AddButton(this);

        // Initialize relevant components
        m_Sprite = GetComponentInChildren<UISprite>();
        m_ImageButton = GetComponent<UIImageButton>();
        m_Label = GetComponentInChildren<UILabel>();
        m_BoxCollider = GetComponent<BoxCollider>();

        // Save its scale vectors
        if(m_RescaleParent)
        {
            m_NormalScale = transform.parent.localScale;
        }
        else
        {
            m_NormalScale = transform.localScale;
        }
        // 5% larger than normal, e.g. a normal scale of 2 gives 2.1.
        m_HighlightedScale = m_NormalScale * m_HighlightScaleMultiplier;

        // Find the children and store reference if this is an inventory item
        if(m_ButtonAction == ButtonAction.e_Accessory || m_ButtonAction == ButtonAction.e_ClothingScheme)
        {
            // Accessory and clothing scheme buttons need children named "Background" and "Name",
            // or this throws.
            m_BackgroundObject = transform.FindChild("Background").gameObject;
            m_NameObject = transform.FindChild("Name").gameObject;
        }

        // Update the button
        UpdateButton();
    }

    // Updates the attributes of the sprite
    public void UpdateButton()
    {
        // for set item buttons
        if(m_ButtonAction == ButtonAction.e_Accessory || m_ButtonAction == ButtonAction.e_ClothingScheme)
        {
            // Stays empty when the name text is shown instead of a graphic.
            string spriteName = string.Empty;

            // check if it should show portrait or graphic
            if(m_ButtonAction == ButtonAction.e_Accessory)
            {
                // An empty accessory name shows the name object and hides the graphic.
                if(m_AccessoryName == string.Empty)
                {
                    m_BackgroundObject.SetActive(false);
                    m_NameObject.SetActive(true);
                }
                else
                {
                    // The atlas needs a sprite whose name is the type followed by the accessory
                    // name.
                    spriteName = m_AccessoryType + m_AccessoryName;
                    m_BackgroundObject.gameObject.SetActive(true);
                    m_NameObject.SetActive(false);
                }
            }
            else if(m_ButtonAction == ButtonAction.e_ClothingScheme)
            {
                // "Original" shows its name text. Every other scheme uses a sprite named after the
                // scheme with "Clown" appended.
                if(m_ClothingSchemeName == "Original")
                {
                    m_BackgroundObject.SetActive(false);
                    m_NameObject.SetActive(true);
                }
                else
                {
                    spriteName = m_ClothingSchemeName + "Clown";
                    m_BackgroundObject.SetActive(true);
                    m_NameObject.SetActive(false);
                }
            }

            // Change texture on the button
            m_ImageButton.normalSprite = spriteName;
            m_ImageButton.hoverSprite = spriteName;
            m_ImageButton.pressedSprite = spriteName;
            m_ImageButton.disabledSprite = spriteName;

            // Change texture on the actual sprite
            if(m_Sprite != null)
            {
                m_Sprite.spriteName = spriteName;
                // MakePixelPerfect runs first so the collider below takes the sprite's resulting
                // scale.
                m_Sprite.MakePixelPerfect();
                m_BoxCollider.size = m_Sprite.transform.localScale;
            }
            else if(m_Label != null)
            {
                m_BoxCollider.size = m_Label.transform.localScale;
            }
        }
        else if(m_ButtonAction == ButtonAction.e_ScreenResolution)
        {
            if(m_Label  != null)
            {
                // Gives text such as "1280 x 720".
                m_Label.text = (GameSettings.Instance.ScreenWidth.ToString() + " x " + GameSettings.Instance.ScreenHeight.ToString());
            }
        }
        else if(m_ButtonAction == ButtonAction.e_FullScreen)
        {
            if(m_Label  != null)
            {
                if(GameSettings.Instance.TempFullScreen)
                {
                    m_Label.text = "ON";
                }
                else
                {
                    m_Label.text = "OFF";
                }
            }
        }
        else if(m_ButtonAction == ButtonAction.e_Quality)
        {
            if(m_Label != null)
            {
                // TempQuality is used as an index, so it must lie from 0 to
                // QualitySettings.names.Length - 1.
                m_Label.text = QualitySettings.names[GameSettings.Instance.TempQuality];
            }
        }
        else if(m_ButtonAction == ButtonAction.e_BackgroundDepthOfField)
        {
            if(m_Label != null)
            {
                if(GameSettings.Instance.TempBackgroundDepthOfField)
                {
                    m_Label.text = "ON";
                }
                else
                {
                    m_Label.text = "OFF";
                }
            }
        }
        else if(m_ButtonAction == ButtonAction.e_ForegroundDepthOfField)
        {
            if(m_Label != null)
            {
                if(GameSettings.Instance.TempForegroundDepthOfField)
                {
                    m_Label.text = "ON";
                }
                else
                {
                    m_Label.text = "OFF";
                }
            }
        }
    }

    // when the mouse is pressed down on this object
    void OnMouseDown()
    {
        if(m_Sprite)
        {
            // Pressed color. It goes back to white on release or when the pointer leaves.
            m_Sprite.color = m_PressedColor;
        }
    }

    // when the mouse is released over this object
    public void OnMouseUpAsButton()
    {
        // Calculate flip direction if this is a comic page flipper
        if(m_ButtonAction == ButtonAction.e_ComicPageFlip)
        {
            // The click's world x is compared with the button's center.
            Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z));

            // A click left of center gives +1 and a click right of center gives -1. Mathf.Sign
            // returns 1 for zero, so an exact center click gives -1.
            m_FlipDirection = -(int)Mathf.Sign(temp.x - transform.position.x);
        }

        // FlipDirection is set before this call, so the UIManager reads the value for this click.
        m_UIManager.OnButtonAction(this);

        // Play the sound
        if(audio != null && m_ButtonClickedSound != null)
        {
            audio.PlayOneShot(m_ButtonClickedSound, GameSettings.Instance.TempSFXVolume);
        }
        if(m_Sprite)
        {
            m_Sprite.color = Color.white;
        }
    }

    // when the mouse is living up in this space
    void OnMouseEnter()
    {
        // Hovering makes this the current button. Leaving clears it to null.
        m_UIManager.SetCurrentButton(this);
    }

    // when the mouse has left this space
    void OnMouseExit()
    {
        m_UIManager.SetCurrentButton(null);
        if(m_Sprite)
        {
            m_Sprite.color = Color.white;
        }
    }

    // Changing the render color and highlight state of the button
    public void SetHighlighted(bool isHighlighted)
    {
        // Each new highlight restarts the pulse from the beginning.
        m_IsHighlighted = isHighlighted;

        // if this is being highlighted
        if(m_IsHighlighted)
        {
            // start the animation for scale

            m_HasScaledUp = false;
            m_HasScaledDown = false;

            // Play the sound
            if(audio != null && m_ButtonHoveredSound != null)
            {
                audio.PlayOneShot(m_ButtonHoveredSound, GameSettings.Instance.TempSFXVolume);
            }
            // Check for a sprite
            if(m_Sprite != null)
            {
                m_Sprite.color = m_HoveredColor;
            }
            // Check for a label
            else if(m_Label != null)
            {
                m_Label.color = m_HoveredColor;
            }
        }
        // if it is not being highlighted anymore
        else
        {
            // Play the sound
            if(audio != null && m_ButtonExitedSound != null)
            {
                audio.PlayOneShot(m_ButtonExitedSound, GameSettings.Instance.TempSFXVolume);
            }
            // Check for a sprite
            if(m_Sprite != null)
            {
                m_Sprite.color = Color.white;
            }
            else if(m_Label != null)
            {
                m_Label.color = Color.white;
            }
        }
    }

    // Per Frame Update
    void Update()
    {
        // what scale are we goign for
        Vector3 targetScale = m_NormalScale;
        Transform targetTransform = transform;

        // if this button is highlighted and hasnt already been highlighted scaled up
        if(m_IsHighlighted == true)
        {
            // Aims at the highlighted scale before the first grow finishes and again after the
            // shrink back. In between it aims at normal, which gives the pulse.
            if(m_HasScaledUp == false || m_HasScaledDown == true)
            {
                targetScale = m_HighlightedScale;
            }
        }

        // if the parent is being rescaled instead of this
        if(m_RescaleParent)
        {
            targetTransform = transform.parent;
        }

        // Lerp scale from one state to the next
        targetTransform.localScale = Vector3.Lerp(targetTransform.localScale, targetScale,
                                               m_ResizeSpeed * FrameTimeManager.FrameTimeIgnoreTimeScale);

        // if this is highlighted
        if(m_IsHighlighted)
        {
            // if it has not scaled up yet
            if(m_HasScaledUp == false)
            {
                // if it is significantly close to its scaled up state
                if(targetTransform.localScale.x > (m_HighlightedScale.x * (1.0f - m_ScalePercentageThreshold)))
                {
                    m_HasScaledUp = true;
                }
            }
            // if its scaled up and not yet scaled down from being scaled up
            else if(m_HasScaledUp == true && m_HasScaledDown == false)
            {
                // if its significantly close to its original size
                if(targetTransform.localScale.x < (m_NormalScale.x * (1.0f + m_ScalePercentageThreshold)))
                {
                    m_HasScaledDown = true;
                }
            }
        }
    }

    public void UpdateButtonDelete(bool isDeletingModeOn)
    {
        // Change texture on the button
        string spriteName = "Delete";

        // Restored first, then overridden only while deleting.
        Camera.main.backgroundColor = m_CameraBackgroundColorNormal;

        if(isDeletingModeOn)
        {
            // The sprite reads "Back" while deleting and "Delete" otherwise.
            spriteName = "Back";
            Camera.main.backgroundColor = m_CameraBackgroundColorDeletingMode;
        }

        m_ImageButton.normalSprite = spriteName;
        m_ImageButton.hoverSprite = spriteName;
        m_ImageButton.pressedSprite = spriteName;
        m_ImageButton.disabledSprite = spriteName;

        // Change texture on the actual sprite
        if(m_Sprite != null)
        {
            m_Sprite.spriteName = spriteName;
            m_Sprite.MakePixelPerfect();
            m_BoxCollider.size = m_Sprite.transform.localScale;
        }
    }
};
