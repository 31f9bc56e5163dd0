/*
 * Drives the menu scenes as a player would and checks their effects on profiles, settings, key
 * bindings, the comic book, the dressing room and pausing. Each test calls Fresh: it resets the
 * engine, gives EngineHost a new temporary data folder and clears the singletons. The test then
 * builds the UIManager, its buttons and its widgets under one shared "UI Root", runs two frames so
 * they start, and acts through Click, ClickAt, Drag and Press. Each of those sets mouse or key
 * state on EngineHost and steps frames. Scene builders registered with EngineHost run whenever a
 * test loads that scene. Saves go through the game's own GameData, ProfileManager and
 * SaveLoadInputManager. Dispose clears the singletons again and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus, driven as a player would: clicks land on the buttons' colliders through the UI
/// camera, keys and pads are set through EngineHost. The screen is 1024 x 768 and the UI camera
/// shows one world unit a pixel; it sits at the origin and the UI a hundred units in front of it,
/// as NGUIPosition's mapping of the mouse onto the UI wants the camera on the plane z = 0.
/// </summary>
public class MenuTests : IDisposable
{
    /// <summary>
    /// Fresh sets this to the test's own save folder and Dispose deletes it. It stays null if the
    /// test never calls Fresh.
    /// </summary>
    string m_Folder;

    [Fact]
    public void ProfileSlotsShowEachSavedProfileAndClickingOneLoadsIt()
    {
        Fresh();
        // Ann's play time is 3725 s, which is 1 h 2 min 5 s and shows as "Time: 1:02:05". The
        // figures are checked in their child order: stages, comic, items, time, money.
        SaveProfile("Ann", data =>
        {
            data.SetCurrentLevel(1, 1);
            data.BeatCurrentLevel();
            data.UnlockNewComicPage();
            data.UnlockClothing("Head", "Hat1");
            data.AddTimeSpent(3725f);
            data.AddCoins(7);
        });
        SaveProfile("Bob", data => data.AddCoins(2));
        EngineHost.RegisterScene("ProfileSelection", ProfileSelection);
        EngineHost.LoadScene("ProfileSelection");
        // Two frames let the slot manager create one slot per saved profile and fill in their
        // labels.
        EngineHost.Run(2);

        Assert.Equal(new[] { "Stages: 1 / 40", "Comic: 3 / 40", "Items: 6", "Time: 1:02:05", "Money: 7" }, SlotFigures(0));
        Assert.Equal("Money: 2", SlotFigures(1)[4]);

        // Clicking a saved slot loads that profile's data into GameData.Instance and goes through
        // the loading screen.
        Click(Slot(0));
        Assert.Equal("Ann", GameData.Instance.m_ProfileName);
        Assert.Equal(7u, GameData.Instance.NumberOfCoins);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
    }

    [Fact]
    public void AnEmptySlotCreatesTheNextNumberedProfileAndDeleteModeRemovesOneWithItsSave()
    {
        Fresh();
        SaveProfile("Profile 1", data => data.AddCoins(3));
        EngineHost.RegisterScene("ProfileSelection", ProfileSelection);
        EngineHost.LoadScene("ProfileSelection");
        EngineHost.Run(2);

        // With one saved profile, slot 1 is the empty slot. Clicking it makes the next numbered
        // profile, "Profile 2", with no coins, and writes its save file at once.
        Click(Slot(1));
        Assert.Equal(new[] { "Profile 1", "Profile 2" }, new ProfileManager().ProfileNames);
        Assert.Equal("Profile 2", GameData.Instance.m_ProfileName);
        Assert.Equal(0u, GameData.Instance.NumberOfCoins);
        Assert.True(File.Exists(SaveFile("Profile 2")));
        Assert.Equal("LoadingScreen", Application.loadedLevelName);

        // Reloading the scene rebuilds the slots, so they now show both profiles.
        EngineHost.LoadScene("ProfileSelection");
        EngineHost.Run(2);
        // The delete button puts the slots into delete mode, so the next slot click removes
        // "Profile 1" and its save file instead of loading it. The remaining profile then moves up
        // to slot 0, and slot 1 becomes the empty slot.
        Click(GameObject.Find(NameConstants.DELETE_BUTTON).GetComponent<Button>());
        Click(Slot(0));
        EngineHost.Run(2);
        Assert.False(File.Exists(SaveFile("Profile 1")));
        Assert.Equal(new[] { "Profile 2" }, new ProfileManager().ProfileNames);
        Assert.Equal("Money: 0", SlotFigures(0)[4]);
        Assert.Equal("", Slot(1).m_ProfileName);
    }

    [Fact]
    public void BackOnTheProfilesAfterPlayingOneEachProfileKeepsItsOwnProgress()
    {
        Fresh();
        SaveProfile("Ann", data => data.AddCoins(7));
        SaveProfile("Bob", data => data.AddCoins(2));
        // Ann is selected before the scene loads, so Ann is the loaded profile while the slots
        // read both saves for display.
        ProfileManager.Instance.SelectProfile("Ann");
        EngineHost.RegisterScene("ProfileSelection", ProfileSelection);

        // The slots load every profile to show it; the one being played is still the one loaded.
        EngineHost.LoadScene("ProfileSelection");
        EngineHost.Run(2);
        Click(Slot(0));
        Assert.Equal(7u, GameData.Instance.NumberOfCoins);

        // Changing profile saves the one left, which must be its own progress.
        EngineHost.LoadScene("ProfileSelection");
        EngineHost.Run(2);
        Click(Slot(1));
        Assert.Equal(2u, GameData.Instance.NumberOfCoins);
        // Reading Ann's save back from disk shows 7 coins. So the save made on switching wrote
        // Ann's own progress, not that of the last profile the slots loaded for display.
        Assert.Equal(7u, SavedProgress("Ann").NumberOfCoins);
    }

    [Fact]
    public void OptionsSlidersSetTheVolumesAndOkSavesTheButtonsChoices()
    {
        Fresh();
        // The music plays at a base volume of 0.8, and MusicManager sits on the same object. The
        // slider then scales that base.
        AudioSource music = UICamera().gameObject.AddComponent<AudioSource>();
        music.clip = Clip("Theme", 60f);
        music.volume = 0.8f;
        music.Play();
        music.gameObject.AddComponent<MusicManager>();
        // The volume checked later belongs to the Fan's second AudioSource; the first is the one
        // added here.
        AudioSource sound = new GameObject("Fan").AddComponent<AudioSource>();
        CustomAudioSource sounds = sound.gameObject.AddComponent<CustomAudioSource>();
        Menus(UIManager.MenuState.e_Settings);
        SliderManager musicSlider = Slider(SliderManager.SliderAction.e_Music, 200f);
        SliderManager sfxSlider = Slider(SliderManager.SliderAction.e_SFX, 100f);
        Button fullScreen = MenuButton("FullScreen", Button.ButtonAction.e_FullScreen, new Vector3(-300f, 0f, 0f));
        Button resolution = MenuButton("Resolution", Button.ButtonAction.e_ScreenResolution, new Vector3(-150f, 0f, 0f));
        Button quality = MenuButton("Quality", Button.ButtonAction.e_Quality, new Vector3(0f, 0f, 0f));
        Button background = MenuButton("BackgroundDOF", Button.ButtonAction.e_BackgroundDepthOfField, new Vector3(150f, 0f, 0f));
        Button foreground = MenuButton("ForegroundDOF", Button.ButtonAction.e_ForegroundDepthOfField, new Vector3(300f, 0f, 0f));
        Button ok = MenuButton("SettingsOK", Button.ButtonAction.e_SettingsOK, new Vector3(0f, -200f, 0f));
        EngineHost.Run(2);
        sounds.Play(Clip("Whirr", 60f), true);
        Assert.Equal(new[] { "OFF", "1024 x 768", "Good", "ON", "ON" }, new[] { fullScreen, resolution, quality, background, foreground }.Select(Label));

        // The thumb runs from -100 to 100, so x = 0 is halfway: 0.5, and the music plays at 0.8 ×
        // 0.5 = 0.4. x = -50 gives (−50 + 100) / 200 = 0.25 for the sound effects.
        Drag(musicSlider, 0f);
        Drag(sfxSlider, -50f);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0.8f * 0.5f, music.volume, 3);
        Assert.Equal(0.25f, sound.GetComponents<AudioSource>()[1].volume, 3);

        // One click moves each button to its next choice: OFF to ON, 1024 x 768 to 1280 x 720,
        // Good to Beautiful, and ON to OFF for both depth-of-field buttons.
        foreach (Button button in new[] { fullScreen, resolution, quality, background, foreground })
        {
            Click(button);
        }
        Assert.Equal(new[] { "ON", "1280 x 720", "Beautiful", "OFF", "OFF" }, new[] { fullScreen, resolution, quality, background, foreground }.Select(Label));
        Assert.Equal(1024, Screen.width);

        // Changes show only on the labels until OK applies them. The screen is still 1024 wide
        // before the click and 1280 after it.
        Click(ok);
        Assert.Equal(1280, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        // A second GameSettings, made through its non-public constructor, reads back what OK
        // saved: resolution index 3, quality 4, both depth-of-field settings off, and the volumes
        // 0.5 and 0.25 set by the sliders.
        GameSettings saved = (GameSettings)Activator.CreateInstance(typeof(GameSettings), true);
        Assert.Equal(new object[] { true, 3, 4, false, false, 0.5, 0.25 },
            new object[] { saved.TempFullScreen, saved.TempScreenResolution, saved.TempQuality, saved.TempBackgroundDepthOfField,
                saved.TempForegroundDepthOfField, Math.Round(saved.TempMusicVolume, 3), Math.Round(saved.TempSFXVolume, 3) });
    }

    [Fact]
    public void OptionsBackDropsTheChangesAndDefaultBringsBackTheStartingSettingsEvenAfterSaving()
    {
        Fresh();
        UICamera();
        Menus(UIManager.MenuState.e_Settings);
        Button fullScreen = MenuButton("FullScreen", Button.ButtonAction.e_FullScreen, new Vector3(-300f, 0f, 0f));
        Button resolution = MenuButton("Resolution", Button.ButtonAction.e_ScreenResolution, new Vector3(-150f, 0f, 0f));
        Button quality = MenuButton("Quality", Button.ButtonAction.e_Quality, new Vector3(0f, 0f, 0f));
        Button back = MenuButton(NameConstants.SETTINGS_BACK, Button.ButtonAction.e_SettingsBack, new Vector3(-200f, -200f, 0f));
        Button ok = MenuButton("SettingsOK", Button.ButtonAction.e_SettingsOK, new Vector3(0f, -200f, 0f));
        Button settingsDefault = MenuButton("SettingsDefault", Button.ButtonAction.e_SettingsDefault, new Vector3(200f, -200f, 0f));
        Button videoDefault = MenuButton("AdvancedVideoDefault", Button.ButtonAction.e_AdvancedVideoDefault, new Vector3(200f, -300f, 0f));
        EngineHost.Run(2);

        // Back drops an unsaved toggle: both the stored value and the label return to OFF.
        Click(fullScreen);
        Click(back);
        Assert.False(GameSettings.Instance.TempFullScreen);
        Assert.Equal("OFF", Label(fullScreen));

        // These changes are saved by OK before both default buttons are clicked, so the check
        // shows that the defaults win even over saved settings.
        Click(fullScreen);
        Click(resolution);
        Click(quality);
        Click(ok);
        // Between them, the two default buttons bring back OFF, 1024 x 768 and Good, and a music
        // volume of 1.
        Click(settingsDefault);
        Click(videoDefault);
        Assert.Equal(new[] { "OFF", "1024 x 768", "Good" }, new[] { fullScreen, resolution, quality }.Select(Label));
        Assert.Equal(1f, GameSettings.Instance.TempMusicVolume);
    }

    [Fact]
    public void ControlsShowEachActionsBindingAndAPressedKeyRebindsItUntilDefault()
    {
        Fresh();
        // The joystick name chooses which pad's button names are shown. Here the jump button shows
        // as "A"; with the PlayStation 4 name in the next test, it shows as "Cross".
        EngineHost.SetJoystickNames("Controller (XBOX 360 For Windows)");
        UICamera();
        Menus(UIManager.MenuState.e_Settings);
        Button keyboard = MenuButton("KeyboardControls", Button.ButtonAction.e_KeyboardControls, new Vector3(-300f, 300f, 0f));
        Button ok = MenuButton("ControlsOK", Button.ButtonAction.e_ControlsOK, new Vector3(0f, -300f, 0f));
        Button controlsDefault = MenuButton("ControlsDefault", Button.ButtonAction.e_ControlsDefault, new Vector3(200f, -300f, 0f));
        // Row puts its binding button at the given y while the row itself stays at the origin. The
        // two rows' buttons therefore sit 100 apart and don't overlap.
        KeyMappingWidget jumpKey = Row(InputConstants.JUMP, KeyMappingWidget.KeyType.e_Keyboard, 100f);
        KeyMappingWidget jumpPad = Row(InputConstants.JUMP, KeyMappingWidget.KeyType.e_Gamepad, 0f);
        EngineHost.Run(2);
        Assert.Equal(new[] { "Jump", "Space", "Jump", "A" }, RowTexts(jumpKey).Concat(RowTexts(jumpPad)));

        Click(keyboard);
        // A binding waiting for input shows "Key ?". The next key pressed replaces Space in
        // InputManager at once.
        Click(Binding(jumpKey));
        Assert.Equal("Key ?", RowTexts(jumpKey)[1]);
        Press(KeyCode.J);
        Assert.Equal("J", RowTexts(jumpKey)[1]);
        Assert.Equal(KeyCode.J, InputManager.Instance.GetKeyMapping(InputConstants.JUMP));

        // SavedKey reads the saved input file, so J shows up there only after OK.
        Click(ok);
        Assert.Equal(KeyCode.J, SavedKey(InputConstants.JUMP));

        // Defaults restore Space on the row, and OK writes it back to the save.
        Click(keyboard);
        Click(controlsDefault);
        Click(ok);
        Assert.Equal("Space", RowTexts(jumpKey)[1]);
        Assert.Equal(KeyCode.Space, SavedKey(InputConstants.JUMP));
    }

    [Fact]
    public void ControlsBackDropsARebindingAndThePadMenuBindsAndNamesPadButtons()
    {
        Fresh();
        // With this pad name, gamepad button 3 shows as "Triangle" and maps to Action4, as checked
        // below.
        EngineHost.SetJoystickNames("Wireless Controller (PlayStation 4)");
        UICamera();
        Menus(UIManager.MenuState.e_Settings);
        Button keyboard = MenuButton("KeyboardControls", Button.ButtonAction.e_KeyboardControls, new Vector3(-300f, 300f, 0f));
        Button gamepad = MenuButton("GamepadControls", Button.ButtonAction.e_GamepadControls, new Vector3(-100f, 300f, 0f));
        Button back = MenuButton(NameConstants.CONTROLS_BACK, Button.ButtonAction.e_ControlsBack, new Vector3(-200f, -300f, 0f));
        Button controlsDefault = MenuButton("ControlsDefault", Button.ButtonAction.e_ControlsDefault, new Vector3(200f, -300f, 0f));
        KeyMappingWidget jumpKey = Row(InputConstants.JUMP, KeyMappingWidget.KeyType.e_Keyboard, 100f);
        KeyMappingWidget jumpPad = Row(InputConstants.JUMP, KeyMappingWidget.KeyType.e_Gamepad, 0f);
        EngineHost.Run(2);
        Assert.Equal("Cross", RowTexts(jumpPad)[1]);

        Click(keyboard);
        Click(Binding(jumpKey));
        Press(KeyCode.J);
        // Back undoes the unsaved rebinding in both the label and InputManager.
        Click(back);
        Assert.Equal("Space", RowTexts(jumpKey)[1]);
        Assert.Equal(KeyCode.Space, InputManager.Instance.GetKeyMapping(InputConstants.JUMP));

        Click(keyboard);
        Click(Binding(jumpKey));
        Press(KeyCode.J);
        // The keyboard rebinding to J is still pending when the gamepad menu opens. After
        // defaults, J stays on the keyboard row while the pad row returns to "Cross".
        Click(gamepad);
        Click(Binding(jumpPad));
        Assert.Equal("Button ?", RowTexts(jumpPad)[1]);
        Press(KeyCode.JoystickButton3);
        Assert.Equal("Triangle", RowTexts(jumpPad)[1]);
        Assert.Equal(InControl.InputControlType.Action4, InputManager.Instance.GetControllerMapping(InputConstants.JUMP));

        // Defaults clicked here reset the pad binding but leave the keyboard's J.
        Click(controlsDefault);
        Assert.Equal(new[] { "J", "Cross" }, new[] { RowTexts(jumpKey)[1], RowTexts(jumpPad)[1] });
    }

    [Fact]
    public void ComicBookFlipsThroughTheUnlockedPagesMagnifiesAndCloses()
    {
        Fresh();
        // Three pages are unlocked before the book is built from three sheets.
        GameData.Instance.UnlockNewComicPage();
        GameData.Instance.UnlockNewComicPage();
        GameData.Instance.UnlockNewComicPage();
        UICamera();
        Camera bookCamera = new GameObject(NameConstants.COMIC_BOOK_CAMERA).AddComponent<Camera>();
        Menus(UIManager.MenuState.e_WorldMap);
        WorldMapPopup menu = Popup(NameConstants.COMIC_BOOK_MENU);
        ComicBookManager book = new GameObject("ComicBook").AddComponent<ComicBookManager>();
        for (int i = 0; i < 3; i++)
        {
            book.m_ComicPages.Add(Page(i));
        }
        Button open = MenuButton("ComicBook", Button.ButtonAction.e_ComicBook, new Vector3(400f, 300f, 0f));
        // The page button's collider is 600 x 200, centred 400 units up inside the comic popup.
        // The clicks 100 units to either side of its centre both land on it.
        Button page = MenuButton("Page", Button.ButtonAction.e_ComicPageFlip, new Vector3(0f, 400f, 0f), menu.transform, new Vector3(600f, 200f, 1f));
        Button magnifier = MenuButton("Magnifier", Button.ButtonAction.e_ComicMagnifyingGlass, new Vector3(-200f, 200f, 0f), menu.transform);
        Button back = MenuButton(NameConstants.COMIC_BACK, Button.ButtonAction.e_ComicBack, new Vector3(200f, 200f, 0f), menu.transform);
        EngineHost.Run(2);

        // Opening the book stops game time and switches the book camera on. A second lets the
        // popup finish opening.
        Click(open);
        EngineHost.RunSeconds(1f);
        Assert.True(menu.IsOpen());
        Assert.True(bookCamera.enabled);
        Assert.Equal(0f, Time.timeScale);

        int[] pagesRead = new int[4];
        // Three clicks right of centre and then one to the left, each followed by 1.5 s, give a
        // last page read of 2, 4, 4 and then 2.
        for (int i = 0; i < 4; i++)
        {
            ClickAt(page.transform.position + new Vector3(i < 3 ? 100f : -100f, 0f, 0f));
            EngineHost.RunSeconds(1.5f);
            pagesRead[i] = GameData.Instance.GetLastPageRead();
        }
        Assert.Equal(new[] { 2, 4, 4, 2 }, pagesRead);
        Assert.Equal("Page2", book.m_ComicPages[1].m_FrontRenderer.sharedMaterial.mainTexture.name);

        // The magnifier narrows the book camera to a 20° field of view. Back restores 60°, returns
        // to the world map menu and sets the time scale back to 1.
        Click(magnifier);
        Assert.Equal(20f, bookCamera.fieldOfView);

        Click(back);
        Assert.False(menu.IsOpen());
        Assert.False(bookCamera.enabled);
        Assert.Equal(60f, bookCamera.fieldOfView);
        Assert.Equal(UIManager.MenuState.e_WorldMap, UIManager.Instance.m_CurrentMenu);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DressingRoomListsTheUnlockedClothesAndDressesTheHeroKeptByOk()
    {
        Fresh();
        GameData.Instance.m_ProfileName = "Ann";
        GameData.Instance.UnlockClothing("Head", "Hat1");
        GameData.Instance.UnlockClothingScheme("Blue");
        UICamera();
        Menus(UIManager.MenuState.e_WorldMap);
        // The hero is built switched off, with its controller disabled and given empty movement,
        // jump and invincibility settings. It is switched on only once the wardrobe is in place.
        GameObject hero = new GameObject(NameConstants.MAP_HERO_CHARACTER);
        hero.SetActive(false);
        RaycastCharacterController controller = hero.AddComponent<RaycastCharacterController>();
        controller.enabled = false;
        controller.m_Movement = new MovementDetails();
        controller.m_Jump = new JumpDetails();
        controller.m_Invincibility = new RaycastCharacterController.InvincibilityDetails();
        // Wardrobe gives the hero "Head" children "Clown1:Head" and "Clown1:HeadHat1", and a
        // "Body" child "Clown1:Body".
        Wardrobe(hero);
        hero.SetActive(true);
        GameObject assets = Assets();
        DressingRoomManager room = new GameObject("DressingRoom").AddComponent<DressingRoomManager>();
        room.transform.parent = UIRoot();
        room.transform.localPosition = Vector3.zero;
        room.m_ClothingButtonPrefab = ClothingButton(assets.transform);
        room.m_StartY = 300;
        room.m_OffsetX = 150;
        Button cloth = MenuButton("Cloth", Button.ButtonAction.e_Cloth, new Vector3(400f, -300f, 0f));
        Button ok = MenuButton(NameConstants.DRESSING_ROOM_OK, Button.ButtonAction.e_DressingRoomOK, new Vector3(0f, -300f, 0f));
        EngineHost.Run(2);

        // Scheme buttons carry a scheme name and accessory buttons don't. So each item is named
        // either by its scheme or by its type joined to its accessory: "HeadHat1" is the unlocked
        // hat, and "Original" and "Blue" are the schemes.
        Button[] items = room.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "Body", "Face", "Head", "HeadHat1", "Hand", "Shoes", "Original", "Blue" },
            items.Select(b => b.m_ClothingSchemeName ?? b.m_AccessoryType + b.m_AccessoryName));

        Click(cloth);
        Click(items.First(b => b.m_AccessoryName == "Hat1"));
        Click(items.First(b => b.m_ClothingSchemeName == "Blue"));
        // Only the hat is active under "Head" after choosing it. The body's material takes the
        // scheme's name, "Blue".
        Assert.Equal(new[] { false, true }, hero.transform.Find("Head").Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Equal("Blue", hero.transform.Find("Body/Clown1:Body").renderer.sharedMaterial.name);

        Click(ok);
        Assert.Equal(UIManager.MenuState.e_WorldMap, UIManager.Instance.m_CurrentMenu);
        // With the singletons cleared and Ann's save reloaded from disk, a new level hero with a
        // ClothingManager wears the hat and the blue body after one frame. This shows that OK
        // saved the choice.
        ForgetSingletons();
        GameData.Instance.LoadData("Ann");
        GameObject levelHero = new GameObject("LevelHero");
        levelHero.AddComponent<ClothingManager>();
        Wardrobe(levelHero);
        EngineHost.Run(1);
        Assert.True(levelHero.transform.Find("Head/Clown1:HeadHat1").gameObject.activeSelf);
        Assert.Equal("Blue", levelHero.transform.Find("Body/Clown1:Body").renderer.sharedMaterial.name);
    }

    [Fact]
    public void PauseStopsTheGamesTimeUntilBackAndItsButtonsRestartOrLeaveForTheMap()
    {
        Fresh();
        // BackToMap goes through the "LoadingScreen" scene. Its minimum time is 0.2 s, so the
        // world map is loaded within the 0.5 s waited below.
        EngineHost.RegisterScene("Stage", PausableStage);
        EngineHost.RegisterScene("LoadingScreen", LoadingScreen);
        EngineHost.RegisterScene(SceneConstants.WORLD_MAP, () => new GameObject("Map"));
        EngineHost.LoadScene("Stage");
        EngineHost.Run(2);
        Assert.True(FrameTimeManager.FrameTime > 0f);

        // While paused, FrameTimeManager.FrameTime is 0. One second lets the popup reach full
        // alpha.
        Click(GameObject.Find("Pause").GetComponent<Button>());
        EngineHost.RunSeconds(1f);
        WorldMapPopup menu = GameObject.Find(NameConstants.PAUSE_MENU).GetComponent<WorldMapPopup>();
        Assert.Equal(0f, FrameTimeManager.FrameTime);
        Assert.True(menu.IsOpen());
        Assert.Equal(1f, menu.GetComponent<UIPanel>().alpha);

        // Escape closes the pause menu and starts game time again.
        Press(KeyCode.Escape);
        Assert.True(FrameTimeManager.FrameTime > 0f);
        Assert.False(menu.IsOpen());

        Click(GameObject.Find("Pause").GetComponent<Button>());
        EngineHost.RunSeconds(1f);
        // Restart from checkpoint sets the hero's health to 0 and resumes game time on the next
        // frame.
        Click(GameObject.Find("Restart").GetComponent<Button>());
        EngineHost.Step(1f / 60f);
        Assert.Equal(0, GameObject.Find(NameConstants.HERO_CHARACTER).GetComponent<NewSimpleHealth>().Health);
        Assert.True(FrameTimeManager.FrameTime > 0f);

        Press(KeyCode.Escape);
        EngineHost.RunSeconds(1f);
        // The time scale is back to 1 right after the click, while the loading screen is still
        // showing.
        Click(GameObject.Find("BackToMap").GetComponent<Button>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(SceneConstants.WORLD_MAP, Application.loadedLevelName);
    }

    //////////////////////////////////////////////////////////////////////////
    // Scenes

    // The profile selection: the delete button and the three slots, built from their prefabs.
    static void ProfileSelection()
    {
        // The slots start at y 200 and step by -200, so the three slots sit at 200, 0 and -200
        // under the UI root.
        UICamera();
        Menus(UIManager.MenuState.e_Profiles);
        // The delete button also carries a UIImageButton.
        MenuButton(NameConstants.DELETE_BUTTON, Button.ButtonAction.e_DeleteProfile, new Vector3(-400f, 0f, 0f))
            .gameObject.AddComponent<UIImageButton>();
        GameObject assets = Assets();
        ProfileWidgetsManager slots = new GameObject("Slots").AddComponent<ProfileWidgetsManager>();
        slots.transform.parent = UIRoot();
        slots.transform.localPosition = Vector3.zero;
        // Both prefabs live under the inactive Assets object, so only the copies the slot manager
        // makes take part in the scene.
        slots.m_ExistingProfilePrefab = ProfileSlot(assets.transform, true);
        slots.m_NewProfileWidget = ProfileSlot(assets.transform, false);
        slots.m_StartX = 0;
        slots.m_StartY = 200;
        slots.m_OffsetY = -200;
        slots.m_Scale = 1f;
    }

    // A level with the pause button, the pause menu and the hero.
    static void PausableStage()
    {
        UICamera();
        Menus(UIManager.MenuState.e_Game);
        // The hero's health component is what the pause menu's Restart button acts on.
        new GameObject(NameConstants.HERO_CHARACTER).AddComponent<NewSimpleHealth>();
        MenuButton("Pause", Button.ButtonAction.e_Pause, new Vector3(400f, 300f, 0f));
        WorldMapPopup menu = Popup(NameConstants.PAUSE_MENU);
        MenuButton(NameConstants.PAUSE_BACK, Button.ButtonAction.e_PauseBack, new Vector3(0f, 200f, 0f), menu.transform);
        MenuButton("Restart", Button.ButtonAction.e_RestartFromCheckpoint, new Vector3(0f, 50f, 0f), menu.transform);
        MenuButton("BackToMap", Button.ButtonAction.e_BackToMap, new Vector3(0f, -100f, 0f), menu.transform);
    }

    static void LoadingScreen()
    {
        // A short loading screen with no loading images; a 0.2 s minimum keeps the pause test's
        // trip to the map quick.
        LoadingScreenManager loading = new GameObject("Loading").AddComponent<LoadingScreenManager>();
        loading.m_LoadingTexture = new GameObject("Texture").AddComponent<UISprite>();
        loading.m_MinLoadingTime = 0.2f;
    }

    //////////////////////////////////////////////////////////////////////////
    // Scene pieces

    static Camera UICamera()
    {
        // The tag makes this camera Camera.main, which ClickAt and Drag use to turn world points
        // into mouse positions.
        Camera camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = Screen.height * 0.5f;
        camera.depth = 1f;
        camera.clearFlags = CameraClearFlags.Depth;
        return camera;
    }

    // Where the menus' pieces go.
    static Transform UIRoot()
    {
        // The root is made once at z = 100 and found by name afterwards, so every menu piece
        // shares it.
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
        {
            root = new GameObject("UI Root");
            root.transform.position = new Vector3(0f, 0f, 100f);
        }
        return root.transform;
    }

    static UIManager Menus(UIManager.MenuState start)
    {
        UIManager menus = new GameObject(NameConstants.UI_MANAGER).AddComponent<UIManager>();
        menus.m_CurrentMenu = start;
        return menus;
    }

    // A button with its label and a collider of the given size (120 x 40 by default).
    static Button MenuButton(string name, Button.ButtonAction action, Vector3 position, Transform parent = null, Vector3? size = null)
    {
        GameObject button = new GameObject(name);
        // Without a parent the button goes under the UI root. Its position is local to whichever
        // parent it gets.
        button.transform.parent = parent ?? UIRoot();
        button.transform.localPosition = position;
        button.AddComponent<BoxCollider>().size = size ?? new Vector3(120f, 40f, 1f);
        // Label reads the first UILabel among the owner's children, which for a button is this
        // child.
        new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
        Button result = button.AddComponent<Button>();
        result.m_ButtonAction = action;
        return result;
    }

    static string Label(Component owner)
    {
        return owner.GetComponentInChildren<UILabel>().text;
    }

    // A menu popup, closed, under the UI root; its buttons go under it.
    static WorldMapPopup Popup(string name)
    {
        GameObject menu = new GameObject(name);
        menu.transform.parent = UIRoot();
        menu.transform.localPosition = Vector3.zero;
        menu.AddComponent<UIPanel>();
        WorldMapPopup popup = menu.AddComponent<WorldMapPopup>();
        // The popup's start spot is at the UI root, and its final position is the root's centre.
        popup.m_ObjectWherePopsUp = new GameObject("PopUpSpot");
        popup.m_ObjectWherePopsUp.transform.position = UIRoot().position;
        popup.m_FinalPosition = Vector3.zero;
        return popup;
    }

    // Holds the prefabs: switched off, so its children are in no scene until instantiated.
    static GameObject Assets()
    {
        GameObject assets = new GameObject("Assets");
        assets.SetActive(false);
        return assets;
    }

    // A profile slot: its button and, for a saved profile, the five figures.
    static GameObject ProfileSlot(Transform assets, bool existing)
    {
        GameObject slot = new GameObject(existing ? "ProfileSlot" : "NewProfileSlot");
        slot.transform.parent = assets;
        // The 400 x 150 collider covers the slot's centre, where Slot clicks.
        Button button = MenuButton("ProfileButton", Button.ButtonAction.e_Profile, Vector3.zero, slot.transform, new Vector3(400f, 150f, 1f));
        button.m_ProfileName = "";
        if (existing)
        {
            ProfileWidget widget = slot.AddComponent<ProfileWidget>();
            widget.m_ProfileButton = button;
            widget.m_StagesManager = Figure<StagesCompletedManager>(slot);
            widget.m_ComicPagesManager = Figure<ComicPagesManager>(slot);
            widget.m_ItemsManager = Figure<ItemsManager>(slot);
            widget.m_PlayTimeManager = Figure<PlayTimeManager>(slot);
            widget.m_MoneyManager = Figure<MoneyManager>(slot);
        }
        return slot;
    }

    static T Figure<T>(GameObject slot) where T : Component
    {
        // Each figure is a direct child of the slot with its own label. SlotFigures keeps only
        // labels whose parent is the slot, so the button's label is left out. The order of
        // creation gives index 4 to the money figure.
        GameObject figure = new GameObject(typeof(T).Name);
        figure.transform.parent = slot.transform;
        figure.AddComponent<UILabel>();
        return figure.AddComponent<T>();
    }

    static Button Slot(int index)
    {
        // Children come in the order the slot manager made them, so index 0 is the first slot.
        return GameObject.Find("Slots").transform.GetChild(index).GetComponentInChildren<Button>();
    }

    static string[] SlotFigures(int index)
    {
        Transform slot = GameObject.Find("Slots").transform.GetChild(index);
        // Labels deeper in the slot, such as the button's, are skipped by the parent check.
        return slot.GetComponentsInChildren<UILabel>().Where(l => l.transform.parent == slot).Select(l => l.text).ToArray();
    }

    // A volume slider whose thumb runs from -100 to 100 along its track.
    static SliderManager Slider(SliderManager.SliderAction action, float y)
    {
        // The thumb sits under the track, so its local x is the slider's position from -100 to
        // 100. Drag turns a target x into a world point through the track.
        Transform track = new GameObject(action + "Track").transform;
        track.parent = UIRoot();
        track.localPosition = new Vector3(0f, y, 0f);
        GameObject thumb = new GameObject(action.ToString());
        thumb.transform.parent = track;
        thumb.transform.localPosition = Vector3.zero;
        thumb.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
        SliderManager slider = thumb.AddComponent<SliderManager>();
        slider.m_SliderAction = action;
        slider.m_MinX = -100f;
        slider.m_MaxX = 100f;
        slider.m_SliderForeground = new GameObject("Foreground").AddComponent<UISprite>();
        return slider;
    }

    // A key mapping row: the binding button first, then the action's label.
    static KeyMappingWidget Row(string action, KeyMappingWidget.KeyType type, float y)
    {
        GameObject row = new GameObject(action + type);
        row.transform.parent = UIRoot();
        row.transform.localPosition = Vector3.zero;
        KeyMappingWidget widget = row.AddComponent<KeyMappingWidget>();
        widget.m_AxisName = action;
        widget.m_KeyType = type;
        widget.m_LabelName = "";
        // The binding button is made before the action label, so it is child 0 and the label is
        // child 1, which RowTexts relies on.
        MenuButton("Binding", Button.ButtonAction.e_KeyMappingButton, new Vector3(0f, y, 0f), row.transform);
        new GameObject("Action").AddComponent<UILabel>().transform.parent = row.transform;
        return widget;
    }

    static Button Binding(KeyMappingWidget row)
    {
        return row.GetComponentInChildren<Button>();
    }

    // The action's label, then its binding.
    static string[] RowTexts(KeyMappingWidget row)
    {
        // The binding's text is read through its button's own label child.
        return new[] { row.transform.GetChild(1).GetComponent<UILabel>().text, Label(Binding(row)) };
    }

    // A comic book sheet whose flips take one second of real time.
    static ComicPage Page(int index)
    {
        GameObject sheet = new GameObject("Sheet" + index);
        // Each flip plays through the "Flip" and "FlipBack" clips on this Animation, with
        // AnimateInPause2 alongside.
        Animation animation = sheet.AddComponent<Animation>();
        animation.AddClip(new AnimationClip { length = 0.14f }, "Flip");
        animation.AddClip(new AnimationClip { length = 0.14f }, "FlipBack");
        sheet.AddComponent<AnimateInPause2>();
        ComicPage page = sheet.AddComponent<ComicPage>();
        page.m_FrontRenderer = new GameObject("Front").AddComponent<MeshRenderer>();
        page.m_BackRenderer = new GameObject("Back").AddComponent<MeshRenderer>();
        return page;
    }

    // The clothes a clown model holds: the original head and a hat, and the original body.
    static void Wardrobe(GameObject clown)
    {
        // The head gets "Clown1:Head" and "Clown1:HeadHat1", and the body gets "Clown1:Body". The
        // empty string gives each part's original piece, and each holder is tagged with its part's
        // name.
        foreach (string[] kind in new[] { new[] { "Head", "", "Hat1" }, new[] { "Body", "" } })
        {
            GameObject holder = new GameObject(kind[0]);
            holder.tag = kind[0];
            holder.transform.parent = clown.transform;
            foreach (string element in kind.Skip(1))
            {
                GameObject piece = new GameObject("Clown1:" + kind[0] + element);
                piece.AddComponent<MeshRenderer>();
                piece.transform.parent = holder.transform;
            }
        }
    }

    // The dressing room's item button: a sprite background and a name.
    static GameObject ClothingButton(Transform assets)
    {
        GameObject item = new GameObject("ClothingButton");
        item.transform.parent = assets;
        item.AddComponent<BoxCollider>();
        item.AddComponent<UIImageButton>();
        // The background and the name are found by their NameConstants names; the background is
        // scaled to 100 x 60.
        GameObject background = new GameObject(NameConstants.BACKGROUND);
        background.transform.parent = item.transform;
        background.transform.localScale = new Vector3(100f, 60f, 1f);
        background.AddComponent<UISprite>();
        GameObject name = new GameObject(NameConstants.NAME);
        name.transform.parent = item.transform;
        name.AddComponent<UILabel>();
        item.AddComponent<Button>().m_ButtonAction = Button.ButtonAction.e_Accessory;
        return item;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // 60 s of mono sound at 44100 Hz is 2,646,000 samples.
        AudioClip clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
        clip.name = name;
        return clip;
    }

    //////////////////////////////////////////////////////////////////////////
    // The player's hands

    static void Click(Component target)
    {
        ClickAt(target.transform.position);
    }

    static void ClickAt(Vector3 world)
    {
        // A click is two frames: the button is down for one 1/60 s frame and up for the next, at
        // the screen point of the target through the UI camera.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step(1f / 60f);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(1f / 60f);
    }

    // Holds the mouse on the slider's thumb and moves it along the track to x.
    static void Drag(SliderManager slider, float x)
    {
        // The press starts on the thumb, so the slider takes hold of the mouse before it moves.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(slider.transform.position));
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step(1f / 60f);
        // The target x is local to the track, matching the slider's -100 to 100 range. Three
        // frames held at the new point let the slider follow before the release.
        Vector3 to = slider.transform.parent.TransformPoint(new Vector3(x, 0f, 0f));
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(to));
        EngineHost.Run(3);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(1f / 60f);
    }

    static void Press(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Step(1f / 60f);
        EngineHost.SetKey(key, false);
        EngineHost.Step(1f / 60f);
    }

    //////////////////////////////////////////////////////////////////////////
    // Saves and set-up

    // Saves a profile's progress and lists the profile, as an earlier session would have.
    static void SaveProfile(string name, Action<GameData> progress)
    {
        // The progress is built in a separate GameData made through its non-public constructor,
        // rather than in GameData.Instance, and saved under the profile's name.
        GameData data = (GameData)Activator.CreateInstance(typeof(GameData), true);
        progress(data);
        data.SaveData(name);
        // A new ProfileManager adds the name to the saved profile list; the tests read that list
        // the same way through ProfileNames.
        ProfileManager profiles = new ProfileManager();
        profiles.CreateProfile(name);
        profiles.SaveData();
    }

    static GameData SavedProgress(string name)
    {
        GameData data = (GameData)Activator.CreateInstance(typeof(GameData), true);
        data.LoadData(name);
        return data;
    }

    static string SaveFile(string profile)
    {
        // A profile's save is its name followed by "GameData.bin" in the data folder, so "Ann"
        // saves to "AnnGameData.bin".
        return Path.Combine(Application.persistentDataPath, profile + "GameData.bin");
    }

    // Each test starts from an empty scene, a data folder of its own and none of the game's plain
    // singletons made yet.
    void Fresh()
    {
        EngineHost.Reset();
        // A GUID-named folder under the temp path keeps each test's saves apart from every other
        // test's.
        m_Folder = Path.Combine(Path.GetTempPath(), "MenuTests-" + Guid.NewGuid());
        EngineHost.SetDataFolder(m_Folder);
        ForgetSingletons();
    }

    static KeyCode SavedKey(string action)
    {
        SaveInputManager saved;
        // The value comes from the saved input file, not from InputManager, so only bindings
        // written by OK show up here.
        SaveLoadInputManager.Load(out saved);
        return saved.m_Axes[action];
    }

    static void ForgetSingletons()
    {
        // Each type's private static s_Instance is set to null through reflection, so the next use
        // builds a new instance from the current data folder.
        foreach (Type type in new[] { typeof(GameData), typeof(GameSettings), typeof(InputManager), typeof(ProfileManager), typeof(LoadingLevelManager) })
        {
            type.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    // Settings, bindings and saves made here stay out of the tests that follow.
    public void Dispose()
    {
        ForgetSingletons();
        // xUnit disposes each test's instance after the test. The null check covers tests that
        // never called Fresh.
        if (m_Folder != null && Directory.Exists(m_Folder))
        {
            Directory.Delete(m_Folder, true);
        }
    }
}
