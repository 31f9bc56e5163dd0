using UnityEngine;

/// <summary>
/// Lazily created singleton holding the display and audio settings, read from the settings file
/// (SaveLoadGameSettings) on first use, with defaults when there is no file yet. Each setting has a
/// Temp copy that the options menu edits. Scripts reading the Temp values (most sounds, the depth
/// of field) follow the menu at once; the screen and the quality level change only when the
/// settings are saved.
/// </summary>
public class GameSettings
{
    private static GameSettings s_Instance = null;

    // The settings as saved, the copy the options menu edits, and the defaults the menus' default
    // buttons bring back.
    private SaveGameSettings m_Settings;
    private SaveGameSettings m_TempSettings;
    private SaveGameSettings m_DefaultSettings;

    private GameSettings()
    {
        // The defaults are taken from the screen and quality level the game starts with, before
        // any saved setting changes them.
        m_DefaultSettings = CreateDefaultSettings();

        SaveLoadGameSettings.Load(out m_Settings);

        // No file leaves the resolution at -1, so every setting takes its default until the menu
        // saves them.
        if(m_Settings.m_ScreenResolution == -1)
        {
            m_Settings = CopySettings(m_DefaultSettings);
        }

        m_TempSettings = CopySettings(m_Settings);

        // The quality level is applied here since nothing else sets it; the resolution is applied
        // by ResetResolution when a level starts.
        QualitySettings.SetQualityLevel(m_Settings.m_Quality);
    }

    public static GameSettings Instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = new GameSettings();
            }

            return s_Instance;
        }
    }

    // Saved value, from 0 to 1.
    public float SFXVolume
    {
        get { return m_Settings.m_SFXVolume; }
    }

    // Values being edited in the options menu.
    public float TempSFXVolume
    {
        get { return m_TempSettings.m_SFXVolume; }
        set { m_TempSettings.m_SFXVolume = value; }
    }

    public float TempMusicVolume
    {
        get { return m_TempSettings.m_MusicVolume; }
        set { m_TempSettings.m_MusicVolume = value; }
    }

    /// <summary>
    /// Index into Screen.resolutions.
    /// </summary>
    public int TempScreenResolution
    {
        get { return m_TempSettings.m_ScreenResolution; }
        set { m_TempSettings.m_ScreenResolution = value; }
    }

    public Resolution TempResolution
    {
        get { return Screen.resolutions[m_TempSettings.m_ScreenResolution]; }
    }

    public bool TempFullScreen
    {
        get { return m_TempSettings.m_FullScreen; }
        set { m_TempSettings.m_FullScreen = value; }
    }

    /// <summary>
    /// Index into QualitySettings.names.
    /// </summary>
    public int TempQuality
    {
        get { return m_TempSettings.m_Quality; }
        set { m_TempSettings.m_Quality = value; }
    }

    public bool TempBackgroundDepthOfField
    {
        get { return m_TempSettings.m_BackgroundDepthOfField; }
        set { m_TempSettings.m_BackgroundDepthOfField = value; }
    }

    public bool TempForegroundDepthOfField
    {
        get { return m_TempSettings.m_ForegroundDepthOfField; }
        set { m_TempSettings.m_ForegroundDepthOfField = value; }
    }

    // Size of the resolution chosen in the options menu, e.g. 1280 and 720.
    public int ScreenWidth
    {
        get { return TempResolution.width; }
    }

    public int ScreenHeight
    {
        get { return TempResolution.height; }
    }

    /// <summary>
    /// Width over height of the screen as it is now, e.g. 1.78 for 1280 x 720.
    /// </summary>
    public float ScreenAspectRatio
    {
        get { return (float)Screen.width / (float)Screen.height; }
    }

    /// <summary>
    /// Puts the screen back to the saved resolution and full screen mode.
    /// </summary>
    public void ResetResolution()
    {
        Resolution resolution = Screen.resolutions[m_Settings.m_ScreenResolution];
        Screen.SetResolution(resolution.width, resolution.height, m_Settings.m_FullScreen);
    }

    /// <summary>
    /// The options menu's values become the saved ones: they are applied to the screen and the
    /// quality level and written to the settings file.
    /// </summary>
    public void SaveSettings()
    {
        m_Settings = CopySettings(m_TempSettings);

        ResetResolution();
        QualitySettings.SetQualityLevel(m_Settings.m_Quality);

        SaveLoadGameSettings.Save(m_Settings);
    }

    /// <summary>
    /// Drops the options menu's changes, going back to the saved values.
    /// </summary>
    public void DiscardSettings()
    {
        m_TempSettings = CopySettings(m_Settings);
    }

    /// <summary>
    /// Puts the settings menu's values (volumes, resolution, full screen) back to their defaults.
    /// Nothing is saved until SaveSettings.
    /// </summary>
    public void SetDefaultSettings()
    {
        m_TempSettings.m_MusicVolume = m_DefaultSettings.m_MusicVolume;
        m_TempSettings.m_SFXVolume = m_DefaultSettings.m_SFXVolume;
        m_TempSettings.m_ScreenResolution = m_DefaultSettings.m_ScreenResolution;
        m_TempSettings.m_FullScreen = m_DefaultSettings.m_FullScreen;
    }

    /// <summary>
    /// Puts the advanced video menu's values (quality, both depths of field) back to their
    /// defaults. Nothing is saved until SaveSettings.
    /// </summary>
    public void SetDefaultAdvancedVideoSettings()
    {
        m_TempSettings.m_Quality = m_DefaultSettings.m_Quality;
        m_TempSettings.m_BackgroundDepthOfField = m_DefaultSettings.m_BackgroundDepthOfField;
        m_TempSettings.m_ForegroundDepthOfField = m_DefaultSettings.m_ForegroundDepthOfField;
    }

    // Full volumes, the display's current resolution and mode, the project's quality level, and
    // both depths of field on.
    private SaveGameSettings CreateDefaultSettings()
    {
        SaveGameSettings settings = new SaveGameSettings();
        settings.m_MusicVolume = 1.0f;
        settings.m_SFXVolume = 1.0f;
        settings.m_FullScreen = Screen.fullScreen;
        settings.m_Quality = QualitySettings.GetQualityLevel();
        settings.m_BackgroundDepthOfField = true;
        settings.m_ForegroundDepthOfField = true;

        // The current screen size is looked up in the list; a size not in it gives the last,
        // largest resolution.
        Resolution[] resolutions = Screen.resolutions;
        settings.m_ScreenResolution = resolutions.Length - 1;
        for(int i = 0; i < resolutions.Length; i++)
        {
            if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
            {
                settings.m_ScreenResolution = i;
            }
        }

        return settings;
    }

    private SaveGameSettings CopySettings(SaveGameSettings settings)
    {
        SaveGameSettings copy = new SaveGameSettings();
        copy.m_ScreenResolution = settings.m_ScreenResolution;
        copy.m_FullScreen = settings.m_FullScreen;
        copy.m_MusicVolume = settings.m_MusicVolume;
        copy.m_SFXVolume = settings.m_SFXVolume;
        copy.m_Quality = settings.m_Quality;
        copy.m_BackgroundDepthOfField = settings.m_BackgroundDepthOfField;
        copy.m_ForegroundDepthOfField = settings.m_ForegroundDepthOfField;
        return copy;
    }
}
