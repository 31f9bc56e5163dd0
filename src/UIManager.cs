using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's menu controller. Buttons, sliders, key mapping rows and popups register with it in
/// their Start, and every button click comes here to be carried out. It keeps the menu being shown
/// (m_CurrentMenu, which the scene sets to where it starts), opens and closes the menu popups found
/// by their object names (NameConstants), pauses the game while a menu is over it, and lets the
/// keyboard or a gamepad move between the buttons and press them. Instance is set in Awake, so
/// scripts reach it from Start on.
/// </summary>
public class UIManager : MonoBehaviour
{
    public enum MenuState
    {
        e_Game,
        e_WorldMap,
        e_Splash,
        e_Profiles,
        e_Pause,
        e_Settings,
        e_AdvancedVideo,
        e_KeyboardControls,
        e_GamepadControls,
        e_DressingRoom,
        e_Comic
    }

    private static UIManager s_Instance = null;

    public static UIManager Instance
    {
        get { return s_Instance; }
    }

    // The menu being shown. e_Game and e_WorldMap mean no menu is over the level or the map.
    public MenuState m_CurrentMenu = MenuState.e_Game;

    // How far one notch of the mouse wheel scrolls the list under the pointer.
    public float m_ScrollSpeed = 100.0f;

    // Fraction of a volume slider's track that one key press moves its thumb.
    public float m_SliderKeyStep = 0.1f;

    // Everything that registered, and the menu popups by their object names.
    private List<Button> m_Buttons = new List<Button>();
    private List<SliderManager> m_Sliders = new List<SliderManager>();
    private List<KeyMappingWidget> m_KeyMappingWidgets = new List<KeyMappingWidget>();
    private List<LevelTimedPopup> m_LevelTimedPopups = new List<LevelTimedPopup>();
    private List<WorldMapPopup> m_Menus = new List<WorldMapPopup>();

    // The highlighted button, which Confirm presses.
    private Button m_CurrentButton = null;
    private Button m_DefaultProfileButton = null;
    private ScrollableList m_CurrentScrollableList = null;

    // Where the pause menu goes back to (the level or the map), and where the comic book and the
    // dressing room go back to.
    private MenuState m_GameMenu = MenuState.e_Game;
    private MenuState m_PreviousMenu = MenuState.e_WorldMap;

    private bool m_IsComicBookEnlarged = false;
    private bool m_IsDeletingProfile = false;
    private float m_TimeScaleBeforePause = 1.0f;

    // The key mapping row waiting for a key or pad button.
    private KeyMappingWidget m_ListeningWidget = null;

    public bool IsComicBookEnlarged
    {
        get { return m_IsComicBookEnlarged; }
    }

    /// <summary>
    /// The first profile slot, where the keyboard starts in the profiles menu.
    /// </summary>
    public Button DefaultProfileButton
    {
        set { m_DefaultProfileButton = value; }
    }

    void Awake()
    {
        s_Instance = this;
    }

    void Update()
    {
        // While a key mapping row waits, every key goes to it.
        if(m_ListeningWidget != null)
        {
            ListenForBinding();
            return;
        }

        InputManager input = InputManager.Instance;

        if(m_CurrentMenu == MenuState.e_Game || m_CurrentMenu == MenuState.e_WorldMap)
        {
            if(input.GetButtonDown(InputConstants.BACK))
            {
                OpenMenu(MenuState.e_Pause);
            }
            return;
        }

        // The mouse wheel scrolls the list under the pointer. A scroll of 0 would unlock a list
        // stopped at its end, so only real wheel movement is passed on.
        float wheel = Input.GetAxis("Mouse ScrollWheel");
        if(m_CurrentScrollableList != null && wheel != 0.0f)
        {
            m_CurrentScrollableList.Scroll(-wheel * m_ScrollSpeed);
        }

        // Back presses the menu's back button, as a click on it would.
        if(input.GetButtonDown(InputConstants.BACK))
        {
            Button backButton = GetBackButton();
            if(backButton != null)
            {
                backButton.OnMouseUpAsButton();
            }
            return;
        }

        bool confirm = input.GetButtonDown(InputConstants.CONFIRM);
        bool up = input.GetButtonDown(InputConstants.UP);
        bool down = input.GetButtonDown(InputConstants.DOWN);
        bool left = input.GetButtonDown(InputConstants.LEFT);
        bool right = input.GetButtonDown(InputConstants.RIGHT);

        if(!confirm && !up && !down && !left && !right)
        {
            return;
        }

        // In the comic book left turns back, like a click on the left page, and right turns
        // forward, whatever is highlighted.
        if(m_CurrentMenu == MenuState.e_Comic && (left || right))
        {
            FlipComicPage(left ? 1 : -1);
            return;
        }

        // With nothing highlighted, a direction only picks the menu's first button; Confirm goes
        // on to press it.
        if(m_CurrentButton == null)
        {
            SetCurrentButton(GetDefaultButton());
            if(!confirm || m_CurrentButton == null)
            {
                return;
            }
        }

        if(confirm)
        {
            m_CurrentButton.OnMouseUpAsButton();
        }
        else if(m_CurrentButton.m_ButtonAction == Button.ButtonAction.e_SliderThumb && (left || right))
        {
            // Lists snap one entry per press; volumes move a fraction of the track.
            SliderManager slider = m_CurrentButton.GetComponent<SliderManager>();
            float step = slider.UsesSteps ? slider.StepAmount : (slider.m_MaxX - slider.m_MinX) * m_SliderKeyStep;
            slider.DragSlider(left ? -step : step);
        }
        else if(m_CurrentMenu == MenuState.e_DressingRoom && m_CurrentButton.GetComponentInParent<ScrollableList>() != null)
        {
            MoveInDressingRoom(up, down, left);
        }
        else
        {
            Button nextButton = null;
            if(up)
            {
                nextButton = m_CurrentButton.m_ButtonAbove;
            }
            else if(down)
            {
                nextButton = m_CurrentButton.m_ButtonBelow;
            }
            else if(left)
            {
                nextButton = m_CurrentButton.m_ButtonLeft;
            }
            else
            {
                nextButton = m_CurrentButton.m_ButtonRight;
            }

            // A button with no neighbour that way keeps the highlight.
            if(nextButton != null)
            {
                SetCurrentButton(nextButton);
            }
        }
    }

    public void AddButton(Button button)
    {
        m_Buttons.Add(button);
    }

    public void AddSlider(SliderManager slider)
    {
        m_Sliders.Add(slider);
    }

    public void AddKeyMappingWidget(KeyMappingWidget widget)
    {
        m_KeyMappingWidgets.Add(widget);
    }

    public void AddLevelTimedPopup(LevelTimedPopup popup)
    {
        m_LevelTimedPopups.Add(popup);
    }

    public void AddMenu(WorldMapPopup menu)
    {
        m_Menus.Add(menu);
    }

    /// <summary>
    /// Highlights the button, taking the highlight off the previous one; null leaves none.
    /// </summary>
    public void SetCurrentButton(Button button)
    {
        if(button != m_CurrentButton)
        {
            if(m_CurrentButton != null)
            {
                m_CurrentButton.SetHighlighted(false);
            }

            m_CurrentButton = button;

            if(m_CurrentButton != null)
            {
                m_CurrentButton.SetHighlighted(true);
            }
        }
    }

    /// <summary>
    /// The list the mouse wheel scrolls; null when the pointer is over none.
    /// </summary>
    public void SetCurrentScrollableList(ScrollableList scrollableList)
    {
        m_CurrentScrollableList = scrollableList;
    }

    /// <summary>
    /// Stops the game (true) or lets it run again at the speed it had before (false). Menus keep
    /// animating, since they run on unscaled time.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if(pause)
        {
            // A pause over a pause keeps the speed from before the first one. Levels run faster
            // than 1 (SetUpPhysics), so that speed is what comes back.
            if(Time.timeScale != 0.0f)
            {
                m_TimeScaleBeforePause = Time.timeScale;
            }
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = m_TimeScaleBeforePause;
        }
    }

    /// <summary>
    /// The percentage is the thumb's place along the track, from 0 to 1. The slider reads its
    /// value back from GameSettings, so it is written there as the options menu's value.
    /// </summary>
    public void OnSliderChange(SliderManager slider, float percentage)
    {
        switch(slider.m_SliderAction)
        {
            case SliderManager.SliderAction.e_Music:
                GameSettings.Instance.TempMusicVolume = percentage;
                break;
            case SliderManager.SliderAction.e_SFX:
                GameSettings.Instance.TempSFXVolume = percentage;
                break;
            case SliderManager.SliderAction.e_Resolution:
                // The thumb snaps to one place per entry, so the percentage maps back to the index.
                GameSettings.Instance.TempScreenResolution = Mathf.RoundToInt(percentage * (Screen.resolutions.Length - 1));
                break;
            case SliderManager.SliderAction.e_Quality:
                GameSettings.Instance.TempQuality = Mathf.RoundToInt(percentage * (QualitySettings.names.Length - 1));
                break;
        }

        UpdateSettingsWidgets();
    }

    /// <summary>
    /// The drag's offset from where the mouse was pressed on the book. While the page is enlarged
    /// it pans the comic book camera, faster the further the mouse is dragged.
    /// </summary>
    public void OnBookSliderChange(float deltaX, float deltaY)
    {
        if(m_IsComicBookEnlarged)
        {
            float frameTime = FrameTimeManager.FrameTimeIgnoreTimeScale;
            FindObjectOfType<ComicBookManager>().MoveCamera(deltaX * frameTime, deltaY * frameTime);
        }
    }

    public void OnButtonAction(Button button)
    {
        switch(button.m_ButtonAction)
        {
            // Title and profiles
            case Button.ButtonAction.e_SplashButton:
                LoadingLevelManager.Instance.LoadLevel(SceneConstants.PROFILE_SELECTION);
                break;
            case Button.ButtonAction.e_Profile:
                ChooseProfile(button.m_ProfileName);
                break;
            case Button.ButtonAction.e_DeleteProfile:
                // In deleting mode a click on a profile deletes it; a second click here leaves it.
                m_IsDeletingProfile = !m_IsDeletingProfile;
                button.UpdateButtonDelete(m_IsDeletingProfile);
                break;

            // Pause menu
            case Button.ButtonAction.e_Pause:
                OpenMenu(MenuState.e_Pause);
                break;
            case Button.ButtonAction.e_PauseBack:
                OpenMenu(m_GameMenu);
                break;
            case Button.ButtonAction.e_RestartFromCheckpoint:
                // The hero dies on the spot and so comes back at the last respawn point reached.
                OpenMenu(m_GameMenu);
                GameObject.Find(NameConstants.HERO_CHARACTER).GetComponent<NewSimpleHealth>().ForceDie();
                break;
            case Button.ButtonAction.e_BackToMap:
                PauseGame(false);
                LoadingLevelManager.Instance.LoadLevel(SceneConstants.WORLD_MAP);
                break;
            case Button.ButtonAction.e_BackToTitle:
                PauseGame(false);
                LoadingLevelManager.Instance.LoadLevel(SceneConstants.SPLASH);
                break;
            case Button.ButtonAction.e_QuitGame:
                Application.Quit();
                break;

            // Settings menu
            case Button.ButtonAction.e_Settings:
                OpenMenu(MenuState.e_Settings);
                break;
            case Button.ButtonAction.e_SettingsOK:
                GameSettings.Instance.SaveSettings();
                OpenMenu(MenuState.e_Pause);
                break;
            case Button.ButtonAction.e_SettingsBack:
                GameSettings.Instance.DiscardSettings();
                UpdateSettingsWidgets();
                OpenMenu(MenuState.e_Pause);
                break;
            case Button.ButtonAction.e_SettingsDefault:
                GameSettings.Instance.SetDefaultSettings();
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_FullScreen:
                GameSettings.Instance.TempFullScreen = !GameSettings.Instance.TempFullScreen;
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_ScreenResolution:
                // Each click gives the next resolution, going round after the largest.
                GameSettings.Instance.TempScreenResolution = (GameSettings.Instance.TempScreenResolution + 1) % Screen.resolutions.Length;
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_SliderThumb:
                // The slider follows the mouse by itself (SliderManager) and reports through
                // OnSliderChange; the click on its thumb needs nothing more.
                break;

            // Advanced video menu
            case Button.ButtonAction.e_AdvancedVideo:
                OpenMenu(MenuState.e_AdvancedVideo);
                break;
            case Button.ButtonAction.e_AdvancedVideoOK:
                GameSettings.Instance.SaveSettings();
                OpenMenu(MenuState.e_Settings);
                break;
            case Button.ButtonAction.e_AdvancedVideoBack:
                GameSettings.Instance.DiscardSettings();
                UpdateSettingsWidgets();
                OpenMenu(MenuState.e_Settings);
                break;
            case Button.ButtonAction.e_AdvancedVideoDefault:
                GameSettings.Instance.SetDefaultAdvancedVideoSettings();
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_Quality:
                GameSettings.Instance.TempQuality = (GameSettings.Instance.TempQuality + 1) % QualitySettings.names.Length;
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_BackgroundDepthOfField:
                GameSettings.Instance.TempBackgroundDepthOfField = !GameSettings.Instance.TempBackgroundDepthOfField;
                UpdateSettingsWidgets();
                break;
            case Button.ButtonAction.e_ForegroundDepthOfField:
                GameSettings.Instance.TempForegroundDepthOfField = !GameSettings.Instance.TempForegroundDepthOfField;
                UpdateSettingsWidgets();
                break;

            // Controls menus
            case Button.ButtonAction.e_KeyboardControls:
                OpenMenu(MenuState.e_KeyboardControls);
                break;
            case Button.ButtonAction.e_GamepadControls:
                OpenMenu(MenuState.e_GamepadControls);
                break;
            case Button.ButtonAction.e_KeyMappingButton:
                ListenForBinding(button.GetComponentInParent<KeyMappingWidget>());
                break;
            case Button.ButtonAction.e_ControlsOK:
                InputManager.Instance.SaveBindings();
                OpenMenu(MenuState.e_Settings);
                break;
            case Button.ButtonAction.e_ControlsBack:
                // The edits are dropped: the bindings go back to the saved ones.
                InputManager.Instance.LoadBindings();
                UpdateKeyMappingWidgets();
                OpenMenu(MenuState.e_Settings);
                break;
            case Button.ButtonAction.e_ControlsDefault:
                // Only the menu's own device goes back to the defaults; nothing is saved until OK.
                if(m_CurrentMenu == MenuState.e_KeyboardControls)
                {
                    InputManager.Instance.ResetKeyMappings();
                }
                else
                {
                    InputManager.Instance.ResetControllerMappings();
                }
                UpdateKeyMappingWidgets();
                break;

            // Dressing room
            case Button.ButtonAction.e_Cloth:
                m_PreviousMenu = m_CurrentMenu;
                OpenMenu(MenuState.e_DressingRoom);
                break;
            case Button.ButtonAction.e_Accessory:
                GameData.Instance.WearClothingElement(button.m_AccessoryType, button.m_AccessoryName, GetMapHero());
                break;
            case Button.ButtonAction.e_ClothingScheme:
                GameData.Instance.ChooseClothingScheme(button.m_ClothingSchemeName, GetMapHero());
                break;
            case Button.ButtonAction.e_DressingRoomOK:
                // The clothes chosen are kept with the profile.
                GameData.Instance.SaveData(GameData.Instance.m_ProfileName);
                OpenMenu(m_PreviousMenu);
                break;

            // Comic book
            case Button.ButtonAction.e_ComicBook:
                m_PreviousMenu = m_CurrentMenu;
                OpenMenu(MenuState.e_Comic);
                break;
            case Button.ButtonAction.e_ComicPageFlip:
                FlipComicPage(button.FlipDirection);
                break;
            case Button.ButtonAction.e_ComicMagnifyingGlass:
                m_IsComicBookEnlarged = !m_IsComicBookEnlarged;
                break;
            case Button.ButtonAction.e_ComicBack:
                m_IsComicBookEnlarged = false;
                OpenMenu(m_PreviousMenu);
                break;
        }
    }

    /// <summary>
    /// Closes the menu shown and opens the given one. Leaving the level or the map for a menu
    /// pauses the game, and going back to them lets it run again.
    /// </summary>
    private void OpenMenu(MenuState menu)
    {
        // Leaving a controls menu ends any wait for a key, keeping the row's binding.
        if(m_ListeningWidget != null)
        {
            m_ListeningWidget.ResetWidgets(false);
            m_ListeningWidget = null;
        }

        bool wasInGame = m_CurrentMenu == MenuState.e_Game || m_CurrentMenu == MenuState.e_WorldMap;
        bool willBeInGame = menu == MenuState.e_Game || menu == MenuState.e_WorldMap;
        if(wasInGame && !willBeInGame)
        {
            m_GameMenu = m_CurrentMenu;
            PauseGame(true);
        }
        else if(!wasInGame && willBeInGame)
        {
            PauseGame(false);
        }

        // States with no popup of their own (the level, the map, the title and the profiles)
        // have nothing to close or open.
        WorldMapPopup popup = GetMenu(m_CurrentMenu);
        if(popup != null)
        {
            popup.SetOpen(false);
        }

        m_CurrentMenu = menu;

        popup = GetMenu(m_CurrentMenu);
        if(popup != null)
        {
            popup.SetOpen(true);
        }

        // The buttons of the menu left behind lose the highlight; the keyboard starts again from
        // the new menu's first button.
        SetCurrentButton(null);
        m_CurrentScrollableList = null;

        // A level's popup would sit over the menu, so it closes; it opens again on its own a while
        // after the game runs again.
        foreach(LevelTimedPopup levelPopup in m_LevelTimedPopups)
        {
            levelPopup.SetOpen(false);
        }
    }

    private WorldMapPopup GetMenu(MenuState menu)
    {
        string menuName = NameConstants.NONE;
        switch(menu)
        {
            case MenuState.e_Pause:
                menuName = NameConstants.PAUSE_MENU;
                break;
            case MenuState.e_Settings:
                menuName = NameConstants.SETTINGS_MENU;
                break;
            case MenuState.e_AdvancedVideo:
                menuName = NameConstants.ADVANCED_VIDEO;
                break;
            case MenuState.e_KeyboardControls:
                menuName = NameConstants.CONTROLS_MENU;
                break;
            case MenuState.e_GamepadControls:
                menuName = NameConstants.GAMEPAD_CONTROLS_MENU;
                break;
            case MenuState.e_DressingRoom:
                menuName = NameConstants.DRESSING_ROOM_MENU;
                break;
            case MenuState.e_Comic:
                menuName = NameConstants.COMIC_BOOK_MENU;
                break;
        }

        foreach(WorldMapPopup popup in m_Menus)
        {
            if(popup.name == menuName)
            {
                return popup;
            }
        }
        return null;
    }

    // The button the Back input presses in each menu; none on the title, nor on the profiles
    // unless deleting, where it leaves deleting mode.
    private Button GetBackButton()
    {
        string buttonName = NameConstants.NONE;
        switch(m_CurrentMenu)
        {
            case MenuState.e_Profiles:
                if(m_IsDeletingProfile)
                {
                    buttonName = NameConstants.DELETE_BUTTON;
                }
                break;
            case MenuState.e_Pause:
                buttonName = NameConstants.PAUSE_BACK;
                break;
            case MenuState.e_Settings:
                buttonName = NameConstants.SETTINGS_BACK;
                break;
            case MenuState.e_AdvancedVideo:
                buttonName = NameConstants.ADVANCED_VIDEO_BACK;
                break;
            case MenuState.e_KeyboardControls:
                buttonName = NameConstants.CONTROLS_BACK;
                break;
            case MenuState.e_GamepadControls:
                buttonName = NameConstants.GAMEPAD_CONTROLS_BACK;
                break;
            case MenuState.e_DressingRoom:
                buttonName = NameConstants.DRESSING_ROOM_OK;
                break;
            case MenuState.e_Comic:
                buttonName = NameConstants.COMIC_BACK;
                break;
        }

        return GetButton(buttonName);
    }

    // The button the keyboard starts from in each menu: the start button on the title, the first
    // profile slot, the first item of the dressing room, and elsewhere the back button.
    private Button GetDefaultButton()
    {
        switch(m_CurrentMenu)
        {
            case MenuState.e_Splash:
                return GetButton(NameConstants.PRESS_START);
            case MenuState.e_Profiles:
                return m_DefaultProfileButton;
            case MenuState.e_DressingRoom:
                // A button not in the list gives the list's first one.
                return FindObjectOfType<DressingRoomManager>().GetFirstScrollableList().GetNextButtonInList(null);
        }

        return GetBackButton();
    }

    private Button GetButton(string buttonName)
    {
        foreach(Button button in m_Buttons)
        {
            if(button.name == buttonName)
            {
                return button;
            }
        }
        return null;
    }

    // Up and down go along the dressing room column, left and right to the nearest item of the
    // next column; the list scrolls to keep the new item in view.
    private void MoveInDressingRoom(bool up, bool down, bool left)
    {
        ScrollableList scrollableList = m_CurrentButton.GetComponentInParent<ScrollableList>();
        Button nextButton = null;

        if(up)
        {
            nextButton = scrollableList.GetPreviousButtonInList(m_CurrentButton);
        }
        else if(down)
        {
            nextButton = scrollableList.GetNextButtonInList(m_CurrentButton);
        }
        else
        {
            DressingRoomManager dressingRoom = FindObjectOfType<DressingRoomManager>();
            if(left)
            {
                scrollableList = dressingRoom.GetPreviousScrollableList(scrollableList);
            }
            else
            {
                scrollableList = dressingRoom.GetNextScrollableList(scrollableList);
            }
            nextButton = scrollableList.GetButtonNextTo(m_CurrentButton);
        }

        scrollableList.SetButtonInFrame(nextButton);
        SetCurrentButton(nextButton);
    }

    // The settings buttons and sliders show the options menu's values again.
    private void UpdateSettingsWidgets()
    {
        foreach(Button button in m_Buttons)
        {
            button.UpdateButton();
        }

        foreach(SliderManager slider in m_Sliders)
        {
            slider.UpdateSlider();
        }
    }

    // The dressing room dresses the hero on the world map.
    private RaycastCharacterController GetMapHero()
    {
        return GameObject.Find(NameConstants.MAP_HERO_CHARACTER).GetComponent<RaycastCharacterController>();
    }

    // Positive turns back, as a click on the left page gives; negative turns forward.
    private void FlipComicPage(int flipDirection)
    {
        ComicBookManager comicBook = FindObjectOfType<ComicBookManager>();
        if(flipDirection > 0)
        {
            comicBook.FlipBackPage();
        }
        else
        {
            comicBook.FlipPage();
        }
    }

    private void ChooseProfile(string profileName)
    {
        // Profile slots with no profile yet have an empty name.
        bool isNewProfile = string.IsNullOrEmpty(profileName);

        if(m_IsDeletingProfile)
        {
            // An empty slot has nothing to delete.
            if(!isNewProfile)
            {
                ProfileManager.Instance.DeleteProfile(profileName);
                ProfileManager.Instance.SaveData();

                // The slots are built once per scene, so the scene is loaded again to show the
                // profiles left.
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        else if(isNewProfile)
        {
            // New profiles are numbered, taking the first number no profile uses.
            int profileNumber = 1;
            while(ProfileManager.Instance.ProfileNames.Contains("Profile " + profileNumber))
            {
                profileNumber++;
            }
            profileName = "Profile " + profileNumber;

            ProfileManager.Instance.CreateProfile(profileName);
            ProfileManager.Instance.SaveData();
            ProfileManager.Instance.SelectProfile(profileName);

            // With no file to load, the selection keeps whatever profile was loaded. DeleteData is
            // the way GameData offers back to fresh progress, which is then saved under the new
            // name.
            GameData.Instance.DeleteData(profileName);
            GameData.Instance.m_ProfileName = profileName;
            GameData.Instance.SaveData(profileName);

            LoadingLevelManager.Instance.LoadLevel(SceneConstants.INTRO);
        }
        else
        {
            ProfileManager.Instance.SelectProfile(profileName);

            LoadingLevelManager.Instance.LoadLevel(SceneConstants.WORLD_MAP);
        }
    }

    // The row shows "Key ?" or "Button ?" until the next key or pad button, which becomes its
    // binding. A row already waiting gives up its turn.
    private void ListenForBinding(KeyMappingWidget widget)
    {
        if(m_ListeningWidget != null)
        {
            m_ListeningWidget.ResetWidgets(false);
        }

        m_ListeningWidget = widget;
        m_ListeningWidget.ResetWidgets(true);
    }

    private void ListenForBinding()
    {
        bool isBound = false;

        if(m_ListeningWidget.m_KeyType == KeyMappingWidget.KeyType.e_Keyboard)
        {
            // Keyboard keys come before the mouse and joystick buttons in KeyCode, so a click does
            // not count.
            foreach(KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                if(key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKeyDown(key))
                {
                    InputManager.Instance.SetKeyMapping(m_ListeningWidget.m_AxisName, key);
                    isBound = true;
                    break;
                }
            }
        }
        else
        {
            InControl.InputDevice device = InControl.InputManager.ActiveDevice;
            foreach(InControl.InputControlType control in System.Enum.GetValues(typeof(InControl.InputControlType)))
            {
                if(control != InControl.InputControlType.None && device.GetControl(control).WasPressed)
                {
                    InputManager.Instance.SetControllerMapping(m_ListeningWidget.m_AxisName, control);
                    isBound = true;
                    break;
                }
            }
        }

        if(isBound)
        {
            m_ListeningWidget.ResetWidgets(false);
            m_ListeningWidget = null;
        }
    }

    private void UpdateKeyMappingWidgets()
    {
        foreach(KeyMappingWidget widget in m_KeyMappingWidgets)
        {
            widget.ResetWidgets(false);
        }
    }
}
