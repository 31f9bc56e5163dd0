/*
 * Drives the loading screen and the splash screens through EngineHost's simulated clock and checks
 * what a player would see: the loaded level's name, the loading progress, the sprite's or
 * material's alpha and the cursor. Each test starts with EngineHost.Reset, then builds objects
 * directly or registers scene builders that run when a level loads. BuildLoadingScreen and
 * BuildUnitySplash keep their objects switched off until every field is set, so the components
 * start with the test's values. TapKey holds Space for exactly one frame before waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The loading screen between scenes, and the splash screens at start.
public class LoadingTests
{
    [Fact]
    public void LoadLevelShowsTheLoadingScreenAndHoldsTheLoadedSceneUntilItsMinimumTime()
    {
        EngineHost.Reset();
        // The minimum time is 2 s. One frame plus 1.8 s is about 1.82 s, so the loading screen
        // still shows with progress held at 0.9. Another 0.3 s takes it past 2 s, so "X" is shown
        // with progress 1.
        EngineHost.RegisterScene("LoadingScreen", () => BuildLoadingScreen(2f));
        EngineHost.RegisterScene("X", () => new GameObject("X's ground"));

        LoadingLevelManager.Instance.LoadLevel("X");
        EngineHost.Step(1f / 60f);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);

        EngineHost.RunSeconds(1.8f);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        Assert.Equal(0.9f, LoadingLevelManager.Instance.Progress);

        EngineHost.RunSeconds(0.3f);
        Assert.Equal("X", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("X's ground"));
        Assert.Equal(1f, LoadingLevelManager.Instance.Progress);
    }

    [Fact]
    public void LoadingScreenShowsOneOfItsImagesBlinksAndWalksItsHero()
    {
        EngineHost.Reset();
        new GameObject("EventManager").AddComponent<EventManager>();
        GameObject ground = new GameObject("Ground");
        // The box is centred 0.5 below the origin and is 1 high, so its top lies at y = 0, where
        // the hero starts; the hero stands on it and can walk to the right.
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
        LoadingScreenManager screen = BuildLoadingScreen(5f);
        // With this speed, the test expects the alpha to be near 0 on the first frame and near 1
        // one second later.
        screen.m_BlinkingSpeed = Mathf.PI;
        Transform hero = WorldMapTests.BuildHero<LoadingScreenInput>("Hero", Vector3.zero).transform;

        // A single frame is enough for the screen to pick one of its two images and to hide the
        // cursor.
        EngineHost.Step(1f / 60f);
        Assert.Contains(screen.m_LoadingTexture.spriteName, new[] { "Loading1", "Loading2" });
        Assert.InRange(screen.m_LoadingTexture.alpha, 0f, 0.01f);
        Assert.False(Screen.showCursor);

        EngineHost.RunSeconds(1f);
        Assert.InRange(screen.m_LoadingTexture.alpha, 0.99f, 1f);
        Assert.True(hero.position.x > 0.5f);
    }

    [Fact]
    public void LoadLevelForgetsTheAttemptAtTheLevelBeingLeft()
    {
        EngineHost.Reset();
        new GameObject("EventManager").AddComponent<EventManager>();
        LevelProgressionManager level = new GameObject("Level").AddComponent<LevelProgressionManager>();
        // The level's timer must be running before the load, so the reset to zero below can be
        // seen.
        EngineHost.RunSeconds(1f);
        Assert.True(level.TimeSpentInLevel > 0.9f);

        // The reset is checked with no frame stepped, so it happens inside the LoadLevel call
        // itself.
        LoadingLevelManager.Instance.LoadLevel("X");
        Assert.Equal(0f, level.TimeSpentInLevel);
    }

    [Fact]
    public void UnitySplashFadesInHoldsFadesOutAndLoadsItsNextScene()
    {
        EngineHost.Reset();
        Material splash = BuildUnitySplash(true, 0f);

        // With a 0.5 s fade and a 1 s hold: at 0.25 s the fade-in is halfway; at 1.0 s the quad is
        // fully shown; at 1.75 s (0.5 + 1 + 0.25) the fade-out is halfway. At 2.05 s the run has
        // ended and "Menu" is loaded.
        EngineHost.RunSeconds(0.25f);
        Assert.InRange(splash.color.a, 0.4f, 0.6f);
        EngineHost.RunSeconds(0.75f);
        Assert.Equal(1f, splash.color.a);
        EngineHost.RunSeconds(0.75f);
        Assert.InRange(splash.color.a, 0.4f, 0.6f);
        // An empty name means no level has been loaded yet, since Reset.
        Assert.Equal("", Application.loadedLevelName);

        EngineHost.RunSeconds(0.3f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(Screen.showCursor);
    }

    [Fact]
    public void AKeyPressSkipsTheUnitySplashOnlyAfterItsDelayAndWhereAllowed()
    {
        EngineHost.Reset();
        // The first tap falls inside the 0.2 s delay, so it is ignored and the fade-in carries on
        // past 0.8 alpha.
        Material splash = BuildUnitySplash(true, 0.2f);
        TapKey(0.4f);
        Assert.True(splash.color.a > 0.8f);

        // This tap comes after the delay, so the alpha starts falling on the very next frame, and
        // "Menu" loads within 0.45 s.
        TapKey(0f);
        float alpha = splash.color.a;
        EngineHost.Step(1f / 60f);
        Assert.True(splash.color.a < alpha);
        EngineHost.RunSeconds(0.45f);
        Assert.Equal("Menu", Application.loadedLevelName);

        EngineHost.Reset();
        // When the splash can't be bypassed, a tap followed by 1.8 s still stays under the full 2
        // s run, so no level has loaded yet.
        BuildUnitySplash(false, 0f);
        TapKey(1.8f);
        Assert.Equal("", Application.loadedLevelName);
    }

    [Fact]
    public void SplashScreenRemovesItselfWhenShownLateOrAtShowMainMenu()
    {
        EngineHost.Reset();
        GameObject early = new GameObject("Splash");
        early.AddComponent<SplashScreen>();
        // A splash that exists from the start survives 6 s. Unity's overloaded == is used here,
        // which reports a destroyed object as null.
        EngineHost.RunSeconds(6f);
        Assert.True(early != null);

        // A splash added after that time removes itself on its first frame.
        GameObject late = new GameObject("Late Splash");
        late.AddComponent<SplashScreen>();
        EngineHost.Step(1f / 60f);
        Assert.True(late == null);

        // The "ShowMainMenu" message removes even the splash that was allowed to stay.
        early.SendMessage("ShowMainMenu");
        EngineHost.Step(1f / 60f);
        Assert.True(early == null);
    }

    // ---- scene building -------------------------------------------------------------------

    // The loading screen scene: its manager and the sprite showing one of two loading images.
    internal static LoadingScreenManager BuildLoadingScreen(float minLoadingTime)
    {
        GameObject screen = new GameObject("LoadingScreen");
        // The object stays inactive until the texture, the time and the image list are set, so the
        // components start with those values.
        screen.SetActive(false);
        LoadingScreenManager manager = screen.AddComponent<LoadingScreenManager>();
        manager.m_LoadingTexture = screen.AddComponent<UISprite>();
        manager.m_MinLoadingTime = minLoadingTime;
        screen.AddComponent<LoadingImageManager>().m_LoadingImages = new List<string> { "Loading1", "Loading2" };
        screen.SetActive(true);
        return manager;
    }

    // A splash quad fading 0.5 s in and out around a 1 s hold, then loading "Menu".
    static Material BuildUnitySplash(bool canBeBypassed, float delayBeforeInput)
    {
        GameObject quad = new GameObject("Splash");
        // The quad is inactive for the same reason: fade, hold, bypass, delay and next level are
        // all in place before it starts.
        quad.SetActive(false);
        MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
        UnitySplash splash = quad.AddComponent<UnitySplash>();
        splash.m_FadeTime = 0.5f;
        splash.m_SplashTime = 1f;
        splash.m_CanBeBypassed = canBeBypassed;
        splash.m_DelayBeforeInput = delayBeforeInput;
        splash.m_LevelToLoad = "Menu";
        quad.SetActive(true);
        // The tests read this material's colour alpha as the fade level.
        return renderer.material;
    }

    // Presses and lets go of a key, then waits.
    static void TapKey(float secondsAfter)
    {
        // Space is down for exactly one 1/60 s frame and is released before the wait, so the code
        // sees one press.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(1f / 60f);
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.RunSeconds(secondsAfter);
    }
}
