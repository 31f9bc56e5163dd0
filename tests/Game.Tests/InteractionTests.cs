/*
 * Exercises player interactions in built level scenes: InteractiveObject zones reached and used
 * through Interact and Back, cooldowns, dialogues shown in the popup, quest globals, mounting and
 * dismounting, scene switches after a dialogue, and the introduction sequence. Level builds the
 * managers, ground and a player carrying an InteractionManager. Zone places a trigger box with an
 * InteractiveObject, and a Recorder listener on it logs each callback in order for the tests to
 * compare. Press and Walk drive input for one frame or until a condition holds, and DialoguePopup
 * builds the UI that InteractiveDialogue shows its lines in.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InteractionTests
{
    /// <summary>
    /// One 60 Hz step, used by Press and by the fixed frame-count runs.
    /// </summary>
    const float Frame = 1f / 60f;
    /// <summary>
    /// Compared with the label's full text once a line has been typed out or skipped to its end.
    /// </summary>
    const string TempLine1 = "Placeholder line 1 of the Temp dialogue.";
    const string TempLine2 = "Placeholder line 2 of the Temp dialogue.";

    [Fact]
    public void InteractInTheZoneStartsTheInteractionBackStopsItAndTheCooldownHolds()
    {
        EngineHost.Reset();
        Level();
        InteractiveObject zone = Zone("Sign", 0f, true);
        // With a 1 s active cooldown, an Interact straight after Back does nothing, while one
        // pressed a second later starts a new interaction.
        zone.m_ActiveInteractionCooldown = 1f;
        Recorder listener = zone.gameObject.AddComponent<Recorder>();
        List<InteractiveObject> events = new List<InteractiveObject>();
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerInteracted, data => events.Add(((InteractionEventData)data).m_InteractiveObject));
        // The zone at x 0 already holds the player, so reached is logged before the first press.
        EngineHost.Run(5, Frame);

        Press(InputConstants.INTERACT);
        Assert.Equal(new[] { "reached", "interacted" }, listener.m_Calls);
        Assert.Equal(new[] { zone }, events);
        // Back stops the interaction (stopped). The Interact right after it falls inside the
        // cooldown, so it adds no call and no e_PlayerInteracted event.
        Press(InputConstants.BACK);
        Press(InputConstants.INTERACT);
        Assert.Equal(new[] { "reached", "interacted", "stopped" }, listener.m_Calls);
        Assert.Single(events);

        EngineHost.RunSeconds(1f);
        Press(InputConstants.INTERACT);
        Assert.Equal(new[] { "reached", "interacted", "stopped", "interacted" }, listener.m_Calls);
        Assert.Equal(2, events.Count);
    }

    [Fact]
    public void ZoneWithoutInputStartsOnEntryStopsOnExitAndSkipsAReentryWithinItsCooldown()
    {
        EngineHost.Reset();
        Level();
        // The zone is at x 3 and needs no input: entering it starts the interaction at once, and
        // leaving it stops it.
        InteractiveObject zone = Zone("Puddle", 3f, false);
        zone.m_InteractionCooldown = 3f;
        Recorder listener = zone.gameObject.AddComponent<Recorder>();
        EngineHost.Run(5, Frame);

        Walk(InputConstants.RIGHT, () => listener.m_Calls.Count == 2);
        Assert.Equal(new[] { "reached", "interacted" }, listener.m_Calls);
        // Walking out of the far side logs left and then stopped, in that order.
        Walk(InputConstants.RIGHT, () => listener.m_Calls.Count == 4);
        Assert.Equal(new[] { "reached", "interacted", "left", "stopped" }, listener.m_Calls);
        // Walking back in within the 3 s cooldown logs reached, left and stopped, but no
        // interacted.
        Walk(InputConstants.LEFT, () => listener.m_Calls.Count == 5);
        Walk(InputConstants.LEFT, () => listener.m_Calls.Count == 7);
        Assert.Equal(new[] { "reached", "interacted", "left", "stopped", "reached", "left", "stopped" }, listener.m_Calls);

        // After 3 s the cooldown has passed, so crossing the zone again logs interacted as the
        // ninth call (index 8).
        EngineHost.RunSeconds(3f);
        Walk(InputConstants.RIGHT, () => listener.m_Calls.Count == 9);
        Assert.Equal("interacted", listener.m_Calls[8]);
    }

    [Fact]
    public void AllInOnePlayerInteractsAndStopsThroughItsOwnInput()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        // No InteractionManager is added to this older player; its own input handles Interact and
        // Back.
        Stage.OldPlayer(Vector3.zero);
        InteractiveObject zone = Zone("Sign", 0f, true);
        Recorder listener = zone.gameObject.AddComponent<Recorder>();
        EngineHost.Run(5, Frame);

        Press(InputConstants.INTERACT);
        Press(InputConstants.BACK);
        Assert.Equal(new[] { "reached", "interacted", "stopped" }, listener.m_Calls);
    }

    [Fact]
    public void InteractiveDialogueShowsItsNodesInThePopupWhileThePlayerIsHeldThenFreesIt()
    {
        EngineHost.Reset();
        GameObject player = Level();
        UILabel label;
        UISprite speaker;
        WorldMapPopup popup = DialoguePopup(out label, out speaker);
        InteractiveObject zone = Zone("Guide", 0f, true);
        // The zone plays the Temp dialogue. The MetadataEvent on it counts events fired by node
        // metadata "event", while the one on the zone at x 8 must stay at zero.
        zone.gameObject.AddComponent<InteractiveDialogue>().m_Dialogue = DialoguerDialogues.Temp;
        MetadataEvent onEvent = zone.gameObject.AddComponent<MetadataEvent>();
        onEvent.m_TriggeringMetadata = "event";
        MetadataEvent elsewhere = Zone("Sign", 8f, true).gameObject.AddComponent<MetadataEvent>();
        elsewhere.m_TriggeringMetadata = "event";
        EngineHost.Run(5, Frame);

        Press(InputConstants.INTERACT);
        // Right is held from here on: the player's x staying 0 shows that the dialogue holds it.
        Stage.Hold(InputConstants.RIGHT, true);
        EngineHost.RunSeconds(0.7f);
        Assert.True(popup.IsOpen());
        Assert.Equal("Guide", speaker.spriteName);
        Assert.StartsWith("Placeholder", label.text);
        // After 0.7 s the line is still being typed at 0.05 s per letter, so the label holds only
        // part of it. The Interact below shows it whole at once.
        Assert.NotEqual(TempLine1, label.text);
        Press(InputConstants.INTERACT);
        Assert.Equal(TempLine1, label.text);
        Assert.Equal(0, onEvent.m_Count);

        // The metadata event fires once within the next second, before the dialogue is moved on.
        EventBusTests.RunUntil(() => onEvent.m_Count == 1, 1f);
        // This Interact moves to the second line; the popup stays open, and the player is still at
        // x 0.
        Press(InputConstants.INTERACT);
        Assert.Equal(TempLine2, label.text);
        Assert.True(popup.IsOpen());
        Assert.Equal(0f, player.transform.position.x, 3);

        // The popup closes without further input within 1 s, and the player, still holding right,
        // then walks away from x 0.
        EventBusTests.RunUntil(() => !popup.IsOpen(), 1f);
        EngineHost.RunSeconds(0.5f);
        Assert.True(player.transform.position.x > 0.5f, "the player walks again");
        Assert.Equal(1, onEvent.m_Count);
        Assert.Equal(0, elsewhere.m_Count);

        Stage.Hold(InputConstants.RIGHT, false);
        // After walking back into the zone, a second talk again leaves PlayerCanStopInteraction
        // false.
        Walk(InputConstants.LEFT, () => player.transform.position.x < 0f);
        Press(InputConstants.INTERACT);
        Assert.True(popup.IsOpen());
        Assert.False(zone.PlayerCanStopInteraction, "a second talk holds the player too");
    }

    [Fact]
    public void InteractingWithOrCollectingAQuestObjectSetsItsDialoguerGlobal()
    {
        EngineHost.Reset();
        Level();
        InteractiveObject well = Zone("Well", 0f, true);
        Quest quest = new GameObject("Quest").AddComponent<Quest>();
        // The well zone and a coin at x 4 are quest objects, paired by index with Dialoguer
        // globals 1 and 2; global 5 is listed as a misc ID.
        quest.m_QuestObjects = new QuestObject[] { well, Coin(4f) };
        quest.m_QuestDialogueVariableIDs = new[] { 1, 2 };
        quest.m_QuestMiscIDs = new[] { 5 };
        // Globals 1 and 5 are set true first, so the checks after five frames show that start-up
        // clears both.
        Dialoguer.SetGlobalBoolean(1, true);
        Dialoguer.SetGlobalBoolean(5, true);
        EngineHost.Run(5, Frame);
        Assert.False(Dialoguer.GetGlobalBoolean(1));
        Assert.False(Dialoguer.GetGlobalBoolean(5));

        // Interacting with the well sets global 1 only. Walking right onto the coin collects it
        // and sets global 2, while global 5 stays false.
        Press(InputConstants.INTERACT);
        Assert.True(Dialoguer.GetGlobalBoolean(1));
        Assert.False(Dialoguer.GetGlobalBoolean(2));
        Walk(InputConstants.RIGHT, () => Dialoguer.GetGlobalBoolean(2));
        Assert.False(Dialoguer.GetGlobalBoolean(5));
    }

    [Fact]
    public void MountOnInteractParentsAndPosesTheObjectThenDismountReleasesIt()
    {
        EngineHost.Reset();
        Transform head = null;
        // Level's build hook adds a Head child 0.6 above the player before it starts up; the hat
        // is mounted on it.
        GameObject player = Level(p => head = Child(p, "Head", Vector3.up * 0.6f));
        Fade();
        InteractiveObject stand = Zone("HatStand", 0f, true);
        // The hat starts under the stand, 0.5 to the right and turned 30 degrees, so the later
        // checks show that mounting replaces both.
        GameObject hat = Child(stand.gameObject, "Hat", new Vector3(0.5f, 0f, 0f)).gameObject;
        hat.transform.localEulerAngles = new Vector3(0f, 0f, 30f);
        Animation animation = hat.AddComponent<Animation>();
        animation.AddClip(Clip(), "ride");
        animation.AddClip(Clip(), "idle");
        MountObjectOnInteract mount = hat.AddComponent<MountObjectOnInteract>();
        mount.m_OnStartInteract = true;
        mount.m_ObjectToMount = head;
        mount.m_MountAnimation = "ride";
        InteractiveObject hook = Zone("Hook", 6f, false);
        DismountObjectOnInteract dismount = hook.gameObject.AddComponent<DismountObjectOnInteract>();
        dismount.m_OnStartInteract = true;
        dismount.m_ObjectToDismount = hat.transform;
        dismount.m_TargetPosition = new Vector3(0f, 1.5f, 0f);
        dismount.m_TargetEulerAngles = new Vector3(0f, 0f, 90f);
        dismount.m_IdleAnimation = "idle";
        EngineHost.RunSeconds(0.6f);

        // Mounting is set at once, while the hat is still under the stand. Within 1 s the hat
        // moves under the head, sits at its position with identity rotation, plays ride, and the
        // stand is deactivated.
        Press(InputConstants.INTERACT);
        Assert.True(Stage.States(player).Mounted);
        Assert.Same(stand.transform, hat.transform.parent);
        EventBusTests.RunUntil(() => hat.transform.parent == head, 1f);
        Assert.Equal(head.position, hat.transform.position);
        Assert.Equal(Quaternion.identity, hat.transform.rotation);
        Assert.True(animation.IsPlaying("ride"));
        Assert.False(stand.gameObject.activeSelf);

        Stage.Hold(InputConstants.RIGHT, true);
        // Walking right reaches the hook zone at x 6, which needs no input, and its dismount ends
        // the mount. The hat then moves under the hook within 1 s.
        EventBusTests.RunUntil(() => !Stage.States(player).Mounted, 3f);
        Stage.Hold(InputConstants.RIGHT, false);
        Assert.Same(head, hat.transform.parent);
        EventBusTests.RunUntil(() => hat.transform.parent == hook.transform, 1f);
        // The target position is local to the hook: the hook at (6, 1, 0) plus (0, 1.5, 0) gives
        // (6, 2.5, 0), with the z angle at 90.
        Assert.Equal(new Vector3(6f, 2.5f, 0f), hat.transform.position);
        Assert.Equal(90f, hat.transform.eulerAngles.z, 3);
        Assert.True(animation.IsPlaying("idle"));
    }

    [Fact]
    public void PlayerDyingMidDialogueEndsItClosesThePopupAndLetsTheZoneGo()
    {
        EngineHost.Reset();
        GameObject player = Level();
        UILabel label;
        UISprite speaker;
        WorldMapPopup popup = DialoguePopup(out label, out speaker);
        InteractiveObject zone = Zone("Guide", 0f, true);
        zone.gameObject.AddComponent<InteractiveDialogue>().m_Dialogue = DialoguerDialogues.Temp;
        Recorder listener = zone.gameObject.AddComponent<Recorder>();
        EngineHost.Run(5, Frame);
        Press(InputConstants.INTERACT);
        EngineHost.RunSeconds(0.5f);
        // Half a second into the talk, the zone holds the player.
        Assert.False(zone.PlayerCanStopInteraction);

        player.GetComponent<PlayerHealth>().Die();
        // Within two frames of the death, the popup closes, the conversation is finished, stopped
        // is logged and the zone lets the player go.
        EngineHost.Run(2, Frame);
        Assert.False(popup.IsOpen());
        Assert.True(Object.FindObjectOfType<DialogueManager>().ConversationIsFinished);
        Assert.Equal(new[] { "reached", "interacted", "stopped" }, listener.m_Calls);
        Assert.True(zone.PlayerCanStopInteraction);
    }

    [Fact]
    public void SwitchSceneAfterDialogueHoldsThePlayerThenLoadsItsSceneOnceTheDelayAfterTheDialoguePasses()
    {
        GameObject player = TalkThenSwitchScene(1f);
        EventBusTests.RunUntil(() => Object.FindObjectOfType<DialogueManager>().ConversationIsFinished, 10f);
        // Right is held once the talk ends. For 0.9 s of the 1 s delay the scene is unchanged and
        // the player has not moved; after 0.2 s more, "Ending" has loaded.
        Stage.Hold(InputConstants.RIGHT, true);
        EngineHost.RunSeconds(0.9f);
        Assert.NotEqual("Ending", Application.loadedLevelName);
        Assert.Equal(0f, player.transform.position.x, 3);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal("Ending", Application.loadedLevelName);
    }

    [Fact]
    public void SwitchSceneAfterDialogueWithNoDelayLoadsItsSceneAsTheDialogueEnds()
    {
        TalkThenSwitchScene(0f);
        // With no delay, "Ending" loads as the talk ends, and RunUntil allows up to 10 s.
        EventBusTests.RunUntil(() => Application.loadedLevelName == "Ending", 10f);
    }

    // A level whose Elder talks and then switches to the scene "Ending" the delay after the talk;
    // the player has just started the talk.
    static GameObject TalkThenSwitchScene(float delay)
    {
        EngineHost.Reset();
        // Loading the registered "Ending" scene builds only a Credits object.
        EngineHost.RegisterScene("Ending", () => new GameObject("Credits"));
        GameObject player = Level();
        UILabel label;
        UISprite speaker;
        DialoguePopup(out label, out speaker);
        InteractiveObject zone = Zone("Elder", 0f, true);
        zone.gameObject.AddComponent<InteractiveDialogue>().m_Dialogue = DialoguerDialogues.Temp;
        SwitchSceneAfterDialogue switchScene = zone.gameObject.AddComponent<SwitchSceneAfterDialogue>();
        switchScene.m_SceneToSwitchTo = "Ending";
        switchScene.m_DelayAfterDialogue = delay;
        EngineHost.Run(5, Frame);
        Press(InputConstants.INTERACT);
        return player;
    }

    [Fact]
    public void IntroStartsAfterItsDelayTurnsAPagePerNodeFastForwardsWhileJumpIsHeldThenLoadsTheWorldMap()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("LoadingScreen", LoadingScreen);
        EngineHost.RegisterScene("WorldMap", () => new GameObject("Map"));
        GameObject intro = new GameObject("Introduction");
        UILabel label = intro.AddComponent<UILabel>();
        DialogueManager dialogue = intro.AddComponent<DialogueManager>();
        dialogue.m_NextLetterTime = 0.05f;
        dialogue.m_TimeBeforeDisappearance = 0.5f;
        IntroductionManager introduction = intro.AddComponent<IntroductionManager>();
        introduction.m_IntroductionDialogue = DialoguerDialogues.IntroductionDialogue;
        // The intro waits 0.5 s, so at 0.45 s the label is empty and no page is shown; the first
        // page then appears within the next second.
        introduction.m_TimeBeforeStart = 0.5f;
        GameObject pages = new GameObject("Pages");
        UISprite page = pages.AddComponent<UISprite>();
        pages.AddComponent<IntroductionPagesManager>().m_IntroductionPages = new List<string> { "Page1", "Page2", "Page3" };
        new GameObject("Speed").AddComponent<SpeedManager>();

        EngineHost.RunSeconds(0.45f);
        Assert.Equal("", label.text);
        Assert.False(page.enabled);
        EventBusTests.RunUntil(() => page.spriteName == "Page1", 1f);
        Assert.True(page.enabled);
        // Frames are counted for the second page at normal speed and for the third with jump held,
        // which sets timeScale to 3. For example, 90 normal frames allow 27 to 33 fast ones, since
        // 3 times the fast count must be within 10% of 90.
        int normalFrames = Time.frameCount;
        EventBusTests.RunUntil(() => page.spriteName == "Page2", 5f);
        normalFrames = Time.frameCount - normalFrames;
        Stage.Hold(InputConstants.JUMP, true);
        int fastFrames = Time.frameCount;
        EventBusTests.RunUntil(() => page.spriteName == "Page3", 5f);
        fastFrames = Time.frameCount - fastFrames;
        Assert.Equal(3f, Time.timeScale);
        Stage.Hold(InputConstants.JUMP, false);

        Assert.InRange(fastFrames * 3f, normalFrames * 0.9f, normalFrames * 1.1f);
        // After the intro, LoadingScreen loads within 5 s, and its 0.5 s minimum loading time lets
        // WorldMap in within 2 s more.
        EventBusTests.RunUntil(() => Application.loadedLevelName == "LoadingScreen", 5f);
        EventBusTests.RunUntil(() => Application.loadedLevelName == "WorldMap", 2f);
    }

    // The level's managers, ground, and the player standing at the origin with the
    // InteractionManager that hands its Interact and Back presses to the InteractiveObject it
    // stands in; build adds more to the player before it starts up.
    static GameObject Level(System.Action<GameObject> build = null)
    {
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        return Stage.Player(Vector3.zero, player =>
        {
            player.AddComponent<InteractionManager>();
            if (build != null)
            {
                build(player);
            }
        });
    }

    // An interaction zone 2 units wide standing on the ground at x: a trigger on the Ignore Raycast
    // layer, out of the controller's rays, that the player's hit box enters.
    static InteractiveObject Zone(string name, float x, bool requiresInput)
    {
        GameObject zone = new GameObject(name);
        zone.layer = LayerMask.NameToLayer("Ignore Raycast");
        // A 2-unit box centred at y 1 spans y 0 to 2 and x from x-1 to x+1; for x 0 that is -1 to
        // 1, which takes in a player at the origin.
        zone.transform.position = new Vector3(x, 1f, 0f);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 2f, 2f);
        InteractiveObject interactive = zone.AddComponent<InteractiveObject>();
        interactive.m_RequiresInputFromPlayer = requiresInput;
        return interactive;
    }

    // The level's dialogue popup under the UI root, as the level's UI holds it: the popup
    // (WorldMapPopup on a panel) with the GameDialogueManager, its label typing the lines
    // (DialogueManager) and the speaker's portrait (SpeakerImageManager); the main camera it is
    // placed by.
    static WorldMapPopup DialoguePopup(out UILabel label, out UISprite speaker)
    {
        GameObject camera = new GameObject("Main Camera");
        // The MainCamera tag makes this the camera that main-camera lookups return.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 1f, -10f);
        camera.AddComponent<Camera>();
        GameObject ui = new GameObject("UI");
        ui.AddComponent<UIManager>();
        GameObject popup = new GameObject("DialoguePopup");
        popup.transform.parent = ui.transform;
        popup.AddComponent<UIPanel>();
        WorldMapPopup window = popup.AddComponent<WorldMapPopup>();
        GameObject text = new GameObject("Label");
        text.transform.parent = popup.transform;
        label = text.AddComponent<UILabel>();
        DialogueManager dialogue = text.AddComponent<DialogueManager>();
        dialogue.m_NextLetterTime = 0.05f;
        dialogue.m_TimeBeforeDisappearance = 0.5f;
        GameObject portrait = new GameObject("Speaker");
        portrait.transform.parent = popup.transform;
        speaker = portrait.AddComponent<UISprite>();
        portrait.AddComponent<SpeakerImageManager>();
        popup.AddComponent<GameDialogueManager>().m_DialogueManager = dialogue;
        return window;
    }

    // A coin standing on the ground at x, its trigger on the Ignore Raycast layer.
    static Collectable Coin(float x)
    {
        GameObject coin = new GameObject("Coin");
        coin.layer = LayerMask.NameToLayer("Ignore Raycast");
        // At y 0.5, the coin's default unit box spans y 0 to 1, down to the ground's top.
        coin.transform.position = new Vector3(x, 0.5f, 0f);
        coin.AddComponent<BoxCollider>().isTrigger = true;
        Collectable collectable = coin.AddComponent<Collectable>();
        collectable.m_CollectableInfo = new CollectableInfo();
        return collectable;
    }

    // The level's fade to black (CameraDeathFade on its overlay) and the glow camera it switches.
    static void Fade()
    {
        GameObject overlay = new GameObject("CameraFade");
        overlay.AddComponent<MeshRenderer>();
        overlay.AddComponent<CameraDeathFade>();
        new GameObject("GlowInTheDarkCamera").AddComponent<Camera>();
    }

    static Transform Child(GameObject parent, string name, Vector3 localPosition)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent.transform;
        child.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// An empty looping clip 1 s long; the mount test only checks which clip name is playing.
    /// </summary>
    static AnimationClip Clip()
    {
        AnimationClip clip = new AnimationClip();
        clip.length = 1f;
        clip.wrapMode = WrapMode.Loop;
        return clip;
    }

    // The loading screen scene: its LoadingScreenManager starts loading the level asked for and
    // lets it in after half a second.
    static void LoadingScreen()
    {
        GameObject screen = new GameObject("LoadingScreen");
        LoadingScreenManager manager = screen.AddComponent<LoadingScreenManager>();
        manager.m_LoadingTexture = screen.AddComponent<UISprite>();
        manager.m_MinLoadingTime = 0.5f;
    }

    // Presses the action's key for one frame, then lets go for one.
    static void Press(string action)
    {
        Stage.Hold(action, true);
        EngineHost.Step(Frame);
        Stage.Hold(action, false);
        EngineHost.Step(Frame);
    }

    // Holds the direction until done holds, at most three seconds, then lets go.
    static void Walk(string direction, System.Func<bool> done)
    {
        Stage.Hold(direction, true);
        EventBusTests.RunUntil(done, 3f);
        Stage.Hold(direction, false);
    }

    // A listener noting what its InteractiveObject tells it.
    class Recorder : InteractiveObjectListener
    {
        /// <summary>
        /// Holds the callbacks in arrival order as "reached", "interacted", "stopped" and "left".
        /// </summary>
        public List<string> m_Calls = new List<string>();

        protected override void OnPlayerReachedObjectVirtual(MonoBehaviour controller) { m_Calls.Add("reached"); }
        protected override void OnPlayerInteractedVirtual(MonoBehaviour controller) { m_Calls.Add("interacted"); }
        protected override void OnPlayerStoppedInteractingVirtual(MonoBehaviour controller) { m_Calls.Add("stopped"); }
        protected override void OnPlayerLeftObjectVirtual(MonoBehaviour controller) { m_Calls.Add("left"); }
    }

    // An EventDialoguer counting the events its node's metadata fires, as a level's subclass acts.
    class MetadataEvent : EventDialoguer
    {
        public int m_Count;

        /// <summary>
        /// Counts each DoEvent call; the dialogue test compares the counts on two zones.
        /// </summary>
        protected override void DoEvent() { m_Count++; }
    }
}
