/*
 * Tests the mobile HUD on a level built in code by MobileStage, which wires a Score, an InGameUI
 * with its panels, labels, sliders and stars, a level page with a LevelSelection, and a MainGUI
 * countdown. Each test registers that builder as a scene with EngineHost, loads it and steps time
 * forward. Fresh must run first in each test, and Dispose undoes what it set up.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The old mobile HUD (InGameUI, MainGUI, LevelSelection, Score). Its NGUI buttons reached the
/// HUD by message (ChangeScreen, Back, VibrateCheck, LoadLevelNN), so the tests send those
/// messages as the buttons would; swipes and Escape come through EngineHost.
/// </summary>
public class MobileHudTests : IDisposable
{
    /// <summary>
    /// Per-test data folder made by Fresh; it stays null if Fresh never ran, and then Dispose
    /// deletes nothing.
    /// </summary>
    string m_Folder;

    [Fact]
    public void MobileHudCountsDownKeepsItsOptionsInPlayerPrefsAndShowsTheWinScreen()
    {
        Fresh();
        EngineHost.RegisterScene("Mobile", () => MobileStage(90));
        EngineHost.RegisterScene("Next", () => new GameObject("Next"));
        EngineHost.LoadScene("Mobile");
        EngineHost.Step(0.02f);
        InGameUI hud = UnityEngine.Object.FindObjectOfType<InGameUI>();
        MainGUI main = UnityEngine.Object.FindObjectOfType<MainGUI>();
        Assert.Equal("Ready", main.Text_CountDown.guiText.text);
        Assert.Equal("0/3", hud.currentScore.text);
        // The clock reads remaining over goal in minutes and seconds, so a 90-second goal shows
        // 1:30.
        Assert.Equal("1:30/1:30", hud.currentTime.text);

        EngineHost.RunSeconds(1f);
        Assert.Equal("Go", main.Text_CountDown.guiText.text);
        EngineHost.RunSeconds(11f);
        Assert.False(main.Text_CountDown.activeSelf);
        Assert.Equal("1:20/1:30", hud.currentTime.text);

        // From the game, ChangeScreen opens the options and pauses by setting Time.timeScale to 0.
        hud.gameObject.SendMessage("ChangeScreen");
        Assert.Equal(InGameUI.State.OPTIONS, hud.currentState);
        Assert.Equal(0f, Time.timeScale);
        // The sliders are set directly, and the step below carries their values to
        // AudioListener.volume and the _effect_volume preference.
        hud.soundSlider.sliderValue = 0.3f;
        hud.sfxSlider.sliderValue = 0.6f;
        hud.gameObject.SendMessage("VibrateCheck");
        EngineHost.Step(0.02f);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("_effect_volume"));
        Assert.Equal(1, PlayerPrefs.GetInt("_vibrate"));

        hud.gameObject.SendMessage("Back");
        // Half a second covers the 0.3 s transitionTime set in MobileStage before state and time
        // scale are checked.
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(InGameUI.State.GAME, hud.currentState);
        Assert.Equal(1f, Time.timeScale);

        // With coinGoals {1, 2, 3}, two coins reach the first two goals, so two of the three stars
        // show and the win score reads 2/3.
        hud.score.CoinCollected(2);
        MainGUI.isWin = true;
        EngineHost.RunSeconds(4.5f);
        Assert.Equal(InGameUI.State.WIN_SCREEN, hud.currentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("2/3", hud.winScore.text);
        Assert.Equal(new[] { true, true, false }, Array.ConvertAll(hud.star, s => s.activeSelf));
        Assert.Equal(1f, hud.levelBeatenPanel.GetComponent<UIPanel>().alpha);
    }

    [Fact]
    public void LevelPagesSwipeBothWaysBackGoesToTheOptionsAndAPageLoadsItsLevel()
    {
        Fresh();
        EngineHost.RegisterScene("Mobile", () => MobileStage(90));
        for (int i = 1; i <= 4; i++)
        {
            EngineHost.RegisterScene("Level" + i, () => new GameObject("Level"));
        }
        EngineHost.LoadScene("Mobile");
        EngineHost.Step(0.02f);
        InGameUI hud = UnityEngine.Object.FindObjectOfType<InGameUI>();
        // Two ChangeScreen messages go from the game to the options, then to the first level page.
        hud.gameObject.SendMessage("ChangeScreen");
        hud.gameObject.SendMessage("ChangeScreen");
        Assert.Equal(InGameUI.State.LEVEL_SELECT_01, hud.currentState);

        // Two swipes one way and one back end on the second page, which is the only page at full
        // alpha once the transition is over.
        Swipe(600f, 300f);
        Swipe(600f, 300f);
        Swipe(300f, 600f);
        Assert.Equal(InGameUI.State.LEVEL_SELECT_02, hud.currentState);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(new[] { 0f, 1f, 0f }, new[] { hud.levelSelectPanel01, hud.levelSelectPanel02, hud.levelSelectPanel03 }
            .Select(p => p.GetComponent<UIPanel>().alpha));

        // Escape is held for exactly one step, so it counts as a single press.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step(0.02f);
        EngineHost.SetKey(KeyCode.Escape, false);
        Assert.Equal(InGameUI.State.OPTIONS, hud.currentState);

        hud.gameObject.SendMessage("ChangeScreen");
        // The message goes to the LevelSelection under the first page, whose mapID is 2. The
        // loading panel shows at once, and the new level is in place one step later.
        hud.levelSelectPanel01.GetComponentInChildren<LevelSelection>().gameObject.SendMessage("LoadLevel03");
        Assert.Equal(InGameUI.State.LOADING, hud.currentState);
        Assert.True(hud.loadingPanel.activeSelf);
        EngineHost.Step(0.02f);
        Assert.Equal(4, Application.loadedLevel);
    }

    [Fact]
    public void TheClockTurnsRedUnderTenSecondsAndReloadsTheLevelAtZero()
    {
        Fresh();
        EngineHost.RegisterScene("Mobile", () => MobileStage(12));
        EngineHost.LoadScene("Mobile");
        EngineHost.Step(0.02f);
        InGameUI hud = UnityEngine.Object.FindObjectOfType<InGameUI>();

        // With a 12-second goal the clock reads 0:10 after 4 s and is not yet blinking. One more
        // second puts it under ten seconds, red, with its TweenAlpha on.
        EngineHost.RunSeconds(4f);
        Assert.Equal("0:10/0:12", hud.currentTime.text);
        Assert.False(hud.currentTime.GetComponent<TweenAlpha>().enabled);
        EngineHost.RunSeconds(1f);
        Assert.Equal(Color.red, hud.currentTime.color);
        Assert.True(hud.currentTime.GetComponent<TweenAlpha>().enabled);

        EngineHost.RunSeconds(10f);
        // Unity's overloaded == reports a destroyed object as null, so this shows the old scene's
        // HUD is gone. Assert.Null would still see the live C# reference.
        Assert.True(hud == null);
        Assert.True(Time.timeSinceLevelLoad < 1f);
    }

    [Fact]
    public void WinningTheLastStageShowsItsOwnScreenWithThreeStarsForEveryCoin()
    {
        Fresh();
        EngineHost.RegisterScene("Mobile", () => MobileStage(90));
        EngineHost.LoadScene("Mobile");
        EngineHost.Step(0.02f);
        InGameUI hud = UnityEngine.Object.FindObjectOfType<InGameUI>();
        // All three coins give three stars. This stage then shows the last-stage panel with its
        // audio playing, keeps the state at GAME and fades the in-game panel out.
        hud.score.CoinCollected(3);

        MainGUI.isWin = true;
        EngineHost.RunSeconds(4.5f);
        Assert.Equal(3, hud.score.Star);
        Assert.Equal(InGameUI.State.GAME, hud.currentState);
        Assert.Equal(1f, hud.beatenLastStagePanel.GetComponent<UIPanel>().alpha);
        Assert.True(hud.beatenLastStagePanel.audio.isPlaying);
        Assert.Equal(0f, hud.inGamePanel.GetComponent<UIPanel>().alpha);
    }

    // The HUD of a level: the score and its clock, the panels, the countdown and a level page
    // with its level buttons.
    static void MobileStage(int timeGoal)
    {
        Score score = new GameObject("Score").AddComponent<Score>();
        score.coinSum = 3;
        score.timeGoal = timeGoal;
        score.coinGoals = new[] { 1, 2, 3 };

        GameObject root = new GameObject("HUD");
        // The root stays inactive while fields are assigned, so InGameUI's Awake and OnEnable run
        // only at SetActive(true) below, with every reference in place.
        root.SetActive(false);
        InGameUI hud = root.AddComponent<InGameUI>();
        hud.score = score;
        hud.transitionTime = 0.3f;
        hud.inGamePanel = Panel("InGame", root);
        hud.optionsPanel = Panel("Options", root);
        hud.levelSelectPanel01 = Panel("Levels01", root);
        hud.levelSelectPanel02 = Panel("Levels02", root);
        hud.levelSelectPanel03 = Panel("Levels03", root);
        hud.levelBeatenPanel = Panel("LevelBeaten", root);
        hud.levelBeatenPanel.AddComponent<AudioSource>().clip = Clip("Fanfare");
        hud.beatenLastStagePanel = Panel("LastStageBeaten", root);
        hud.beatenLastStagePanel.AddComponent<AudioSource>().clip = Clip("Finale");
        hud.loadingPanel = Panel("Loading", root);
        // Starts hidden so a level load can be seen turning it on.
        hud.loadingPanel.SetActive(false);
        hud.currentScore = Text("Score", hud.inGamePanel);
        hud.currentTime = Text("Time", hud.inGamePanel);
        hud.currentTime.gameObject.AddComponent<TweenAlpha>().enabled = false;
        hud.winScore = Text("WinScore", hud.levelBeatenPanel);
        hud.winTime = Text("WinTime", hud.levelBeatenPanel);
        hud.soundSlider = new GameObject("Sound").AddComponent<UISlider>();
        hud.sfxSlider = new GameObject("Effects").AddComponent<UISlider>();
        // Three stars under the level-beaten panel, all hidden until the win screen turns them on
        // per coin goal reached.
        hud.star = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            hud.star[i] = new GameObject("Star" + i);
            hud.star[i].transform.parent = hud.levelBeatenPanel.transform;
            hud.star[i].SetActive(false);
        }
        GameObject buttons = new GameObject("LevelButtons");
        buttons.transform.parent = hud.levelSelectPanel01.transform;
        buttons.AddComponent<LevelSelection>().mapID = 2;
        root.SetActive(true);

        MainGUI main = new GameObject("MainGUI").AddComponent<MainGUI>();
        main.gameObject.AddComponent<AudioSource>();
        main.inGameUI = hud;
        main.ready = Clip("Ready");
        main.go = Clip("Go");
        main.Text_CountDown = new GameObject("CountDown");
        main.Text_CountDown.AddComponent<GUIText>();
    }

    static GameObject Panel(string name, GameObject hud)
    {
        GameObject panel = new GameObject(name);
        panel.transform.parent = hud.transform;
        panel.AddComponent<UIPanel>();
        return panel;
    }

    static UILabel Text(string name, GameObject panel)
    {
        UILabel label = new GameObject(name).AddComponent<UILabel>();
        label.transform.parent = panel.transform;
        return label;
    }

    static AudioClip Clip(string name)
    {
        // 44100 × 3 samples at 44100 Hz on one channel make a 3-second clip.
        AudioClip clip = AudioClip.Create(name, 44100 * 3, 1, 44100, false, false);
        clip.name = name;
        return clip;
    }

    // A finger pressed at one x and lifted at another.
    static void Swipe(float fromX, float toX)
    {
        // Press, move and release each take their own step at y = 400, so the gesture is purely
        // horizontal and 300 pixels long either way.
        EngineHost.SetMousePosition(new Vector3(fromX, 400f, 0f));
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step(0.02f);
        EngineHost.SetMousePosition(new Vector3(toX, 400f, 0f));
        EngineHost.Step(0.02f);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(0.02f);
    }

    void Fresh()
    {
        EngineHost.Reset();
        // A new GUID-named folder under the temp path keeps one test's saved data from reaching
        // another.
        m_Folder = Path.Combine(Path.GetTempPath(), "MobileHudTests-" + Guid.NewGuid());
        EngineHost.SetDataFolder(m_Folder);
        // isWin is static and outlives each test, so it is cleared here and again in Dispose.
        MainGUI.isWin = false;
    }

    public void Dispose()
    {
        MainGUI.isWin = false;
        if (m_Folder != null && Directory.Exists(m_Folder))
        {
            Directory.Delete(m_Folder, true);
        }
    }
}
