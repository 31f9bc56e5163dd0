/*
 * Drives scripted levels through EngineHost frame by frame and checks pickups, coin invincibility,
 * damage, death and respawn at checkpoints, squashing, the finish line and its save, the start
 * countdown, the level timer and the sound. Each test calls Fresh first, builds a scene with Stage
 * and the private builders, and registers listeners with Listen after Stage.Managers. It then
 * advances time with Step, Run, RunSeconds, RunUntil or WalkTo. Most values are captured into
 * locals as the run passes each stage and asserted together at the end. Dispose clears the same
 * singletons Fresh clears and deletes the test's data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Level play on the component player: collectables and the level's progression, health, death
/// and respawn, the finish line and its save, and the level's sound. Enemies are in EnemyTests.
/// </summary>
public class LevelPlayTests : IDisposable
{
    /// <summary>
    /// Length of every frame the tests step, 60 frames per simulated second. RunUntil turns its
    /// time limit into a frame count with it, so a 3 s limit allows about 180 steps and 0.5 s about
    /// 30.
    /// </summary>
    const float Frame = 1f / 60f;

    /// <summary>
    /// Set by Fresh to a new temporary folder, which EngineHost uses as its data folder. Dispose
    /// deletes it, and the finish-line test looks for the save file inside it.
    /// </summary>
    string m_Folder;

    [Fact]
    public void TouchingACoinCollectsItOnceAndHidesIt()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_ItemCollectionComplete);
        // The coin sits at x=2, one unit above the ground, while the player starts at x=0.
        Collectable coin = Item(new Vector3(2f, 1f, 0f), Info(Collectable.CollectableType.e_Coin, i => i.m_NumberOfCoins = 1));
        GameObject player = Stage.Player(Vector3.zero);
        EngineHost.Run(5, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        EngineHost.RunSeconds(1f, Frame);
        // The holder's scale is read while the player is still right of the coin, before walking
        // back over it.
        Vector3 hiddenScale = coin.transform.parent.localScale;
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.LEFT, true);
        // Walking left for 1.5 s brings the player back across x=2. A second collection would then
        // show as a count of 2 or as a second event.
        EngineHost.RunSeconds(1.5f, Frame);

        Assert.True(player.transform.position.x < 1f, "walked back over the coin");
        Assert.Equal(1, LevelProgressionManager.Instance.TemporaryCoinsCollected);
        Assert.Equal(Vector3.zero, hiddenScale);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(new[] { GameEventType.e_ItemCollectionComplete }, events);
    }

    [Fact]
    public void ItemsUnlockTheirAbilityClothingSchemeAndPageAndHeartsHealOrRaiseTheCap()
    {
        Fresh();
        // The player starts at 3 hearts, as the values below show. A cap of 4 leaves room for one
        // health boost.
        GameData.Instance.m_MaxHealth = 4;
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        Item(new Vector3(2f, 1f, 0f), Info(Collectable.CollectableType.e_Health));
        Item(new Vector3(4.5f, 1f, 0f), Info(Collectable.CollectableType.e_HealthBoost));
        Item(new Vector3(7f, 1f, 0f), Info(Collectable.CollectableType.e_Ability, i => i.m_AbilityType = GameData.Ability.e_DoubleJump));
        Item(new Vector3(9.5f, 1f, 0f), Info(Collectable.CollectableType.e_Accessory, i => { i.m_AccessoryType = "Head"; i.m_AccessoryName = "Hat1"; }));
        Item(new Vector3(12f, 1f, 0f), Info(Collectable.CollectableType.e_ClothingScheme, i => i.m_ClothingSchemeName = "Blue"));
        Item(new Vector3(14.5f, 1f, 0f), Info(Collectable.CollectableType.e_ComicBookPage, i => i.m_ComicBookPagePiece = 3));
        GameObject player = Stage.Player(Vector3.zero);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        EngineHost.Run(5, Frame);
        // Damage(1, 0f) takes the player from 3 to 2 hearts. The two seconds run after it let the
        // hit play out before walking.
        health.Damage(1, 0f);
        EngineHost.RunSeconds(2f, Frame);
        int hurt = health.Health;

        // The items stand 2.5 units apart, so each WalkTo stops between two of them. x=3 is past
        // the heart at 2 but short of the boost at 4.5. x=5.5 is past the boost but short of the
        // ability at 7. x=15.5 is past the page at 14.5.
        WalkTo(player, 3f);
        int healed = health.Health;
        WalkTo(player, 5.5f);
        int boostedMax = health.MaxHealth;
        int boosted = health.Health;
        WalkTo(player, 15.5f);

        // Hurt to 2, healed back to 3 by the heart, then the boost raises the cap to 4 and fills
        // the new heart too.
        Assert.Equal(new[] { 2, 3, 4, 4 }, new[] { hurt, healed, boostedMax, boosted });
        Assert.True(GameData.Instance.IsAbilityUnlocked(GameData.Ability.e_DoubleJump));
        Assert.True(player.GetComponent<AirMovement>().m_Jump.m_CanDoubleJump);
        Assert.True(GameData.Instance.IsClothingUnlocked("Head", "Hat1"));
        Assert.True(GameData.Instance.IsClothingSchemeUnlocked("Blue"));
        // Page piece 3 shows up among the level manager's temporary pieces. No finish line is
        // reached here.
        Assert.Equal(new[] { 3 }, LevelProgressionManager.Instance.TemporaryPuzzlePieces);
    }

    [Fact]
    public void EveryThreeCoinsTurnThePlayerInvincibleForAWhile()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_PlayerTurnedInvincible);
        for (int i = 0; i < 3; i++)
        {
            // Coins at x=2, 3.5 and 5, one coin each.
            Item(new Vector3(2f + i * 1.5f, 1f, 0f), Info(Collectable.CollectableType.e_Coin, c => c.m_NumberOfCoins = 1));
        }
        GameObject player = Stage.Player(Vector3.zero, Models);
        ControllerStateManager states = Stage.States(player);
        InvincibilityManager.InvincibilityDetails details = player.GetComponent<InvincibilityManager>().m_InvincibilityDetails;
        EngineHost.Run(5, Frame);
        // Cleared after the settling frames, so anything sent while the scene starts is not
        // counted.
        events.Clear();

        // x=4 passes only the coins at 2 and 3.5, two of the three a turn needs. x=5.5 then takes
        // the third at 5.
        WalkTo(player, 4f);
        bool afterTwo = states.IsInvincible;
        WalkTo(player, 5.5f);
        bool afterThree = states.IsInvincible;
        bool modelSwapped = details.m_InvincibleGameObject.activeSelf && !details.m_NormalGameObject.activeSelf;
        // 2.2 s outlasts the 2 s turn set in Models, so the state and the model are read again
        // after it ends.
        EngineHost.RunSeconds(2.2f, Frame);

        Assert.Equal(new[] { false, true, true }, new[] { afterTwo, afterThree, modelSwapped });
        Assert.False(states.IsInvincible);
        Assert.True(details.m_NormalGameObject.activeSelf);
        // The test expects two e_PlayerTurnedInvincible events over the single turn.
        Assert.Equal(2, events.Count);
    }

    [Fact]
    public void CoinsCollectedWhileInvincibleExtendItByAWholeTurnWhenItRunsOut()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        for (int i = 0; i < 6; i++)
        {
            // Six coins at x=2, 3.5, 5, 6.5, 8 and 9.5.
            Item(new Vector3(2f + i * 1.5f, 1f, 0f), Info(Collectable.CollectableType.e_Coin, c => c.m_NumberOfCoins = 1));
        }
        GameObject player = Stage.Player(Vector3.zero, Models);
        ControllerStateManager states = Stage.States(player);
        EngineHost.Run(5, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        // Right stays held, so the turn starts with the third coin at x=5. turnedAt records that
        // moment.
        RunUntil(() => states.IsInvincible, 3f);
        float turnedAt = Time.time;
        // WalkTo releases Right once it reaches x=10. By then the coins at 6.5, 8 and 9.5 have
        // been taken during the turn, which is three coins, one more turn's worth.
        WalkTo(player, 10f);
        RunUntil(() => !states.IsInvincible, 5f);

        // 4 s is two turns of 2 s each: the first, plus one earned by the coins taken while
        // invincible. The comparison is rounded to one decimal place.
        Assert.Equal(4f, Time.time - turnedAt, 1);
    }

    [Fact]
    public void SpikesHurtThePlayerWhoBlinksAndIsBrieflyInvulnerableAndTheLastHeartKills()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_PlayerHit, GameEventType.e_PlayerDied);
        // A strip from x=3 to x=4 on the ground, reached while walking right from x=0.
        Spikes(3f, 4f);
        GameObject player = Stage.Player(Vector3.zero, Hazards);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        HitBox hitBox = player.GetComponentInChildren<HitBox>();
        EngineHost.Run(5, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        // The first spike hit takes the player from 3 to 2 hearts. IsBlinking is read one frame
        // later.
        RunUntil(() => health.Health < 3, 3f);
        EngineHost.Step(Frame);
        bool blinking = player.GetComponent<CharacterBlink>().IsBlinking;
        // HitBox.Damage returns whether the hit was taken. It is refused at once because Hazards
        // sets 1.5 s of invulnerability, and it lands after 1.5 s more.
        bool hurtAgainAtOnce = hitBox.Damage(1, 1f);
        EngineHost.RunSeconds(1.5f, Frame);
        bool hurtAfterAWhile = hitBox.Damage(1, 1f);
        // The landed hit leaves 1 heart. With Right still held, the spikes take the last one.
        RunUntil(() => health.Health == 0, 6f);

        Assert.True(blinking, "blinks when hurt");
        Assert.Equal(new[] { false, true }, new[] { hurtAgainAtOnce, hurtAfterAWhile });
        // Three hits: spike 3→2, HitBox 2→1, spike 1→0. Then the death. The refused hit sends
        // nothing.
        Assert.Equal(new[] { GameEventType.e_PlayerHit, GameEventType.e_PlayerHit, GameEventType.e_PlayerHit, GameEventType.e_PlayerDied }, events);
    }

    [Fact]
    public void AKillBoxKillsAtOnceTheScreenFadesAndThePlayerRespawnsAtTheLastCheckpoint()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_PlayerDied, GameEventType.e_DeathScreenBlack, GameEventType.e_PlayerRespawn);
        Renderer screen = DeathFade();
        Checkpoint(0f);
        Checkpoint(5f);
        // A block one unit high from x=8 to x=9 that kills on contact.
        Stage.Ground(8f, 9f, 1f, 1f).AddComponent<KillBox>();
        GameObject player = Stage.Player(Vector3.zero, Hazards);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        EngineHost.Run(5, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        // Walking right passes the checkpoint at 5 and runs into the kill box's left face. Death
        // therefore comes between x=7 and x=8, and Health drops straight to 0.
        RunUntil(() => health.Health == 0, 4f);
        Stage.Hold(InputConstants.RIGHT, false);
        float diedAt = player.transform.position.x;
        // Alpha 1 on the overlay's material is the fully black screen. The respawn event is
        // awaited after it.
        RunUntil(() => screen.material.color.a == 1f, 1f);
        RunUntil(() => events.Contains(GameEventType.e_PlayerRespawn), 2f);
        Vector3 respawnedAt = player.transform.position;
        // The extra second lets the fade back in end before the overlay's enabled flag is checked.
        EngineHost.RunSeconds(1f, Frame);

        Assert.InRange(diedAt, 7f, 8f);
        Assert.Equal(new[] { GameEventType.e_PlayerDied, GameEventType.e_DeathScreenBlack, GameEventType.e_PlayerRespawn }, events);
        // Respawn is at the checkpoint reached last, x=5. Health is refilled to 3, and the player
        // stands on the ground at Stage.HalfHeight.
        Assert.Equal(5f, respawnedAt.x, 3);
        Assert.Equal(3, health.Health);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        Assert.False(screen.enabled, "the screen faded back in");
    }

    [Fact]
    public void EachCheckpointReachedAnewIsAnnouncedAndThePlayerRespawnsAtTheOneReachedLast()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_CheckpointReached);
        Checkpoint(0f);
        Checkpoint(4f);
        // Kill box from x=-4 to x=-3, behind the start, so dying means passing the checkpoint at 0
        // again.
        Stage.Ground(-4f, -3f, 1f, 1f).AddComponent<KillBox>();
        GameObject player = Stage.Player(Vector3.zero, Hazards);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        EngineHost.Run(5, Frame);
        // The player spawns inside the checkpoint at 0, which already counts as one reach.
        int atStart = events.Count;

        // Reaching x=5.5 passes the checkpoint at 4 (count 2). Walking left to the kill box passes
        // the one at 0 anew (count 3), making it the respawn point.
        WalkTo(player, 5.5f);
        Stage.Hold(InputConstants.LEFT, true);
        RunUntil(() => health.Health == 0, 4f);
        Stage.Hold(InputConstants.LEFT, false);
        RunUntil(() => health.Health > 0, 4f);

        Assert.Equal(1, atStart);
        Assert.Equal(3, events.Count);
        Assert.Equal(0f, player.transform.position.x, 3);
    }

    [Fact]
    public void HeartBoostsStopAtTheCapAndLastThroughARespawn()
    {
        Fresh();
        GameData.Instance.m_MaxHealth = 4;
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        Checkpoint(0f);
        // Two boosts, at x=2 and x=4. With the cap at 4 and 3 starting hearts, only one can raise
        // the cap.
        Item(new Vector3(2f, 1f, 0f), Info(Collectable.CollectableType.e_HealthBoost));
        Item(new Vector3(4f, 1f, 0f), Info(Collectable.CollectableType.e_HealthBoost));
        // Kill box from x=6 to x=7, reached right after the second boost at x=4.
        Stage.Ground(6f, 7f, 1f, 1f).AddComponent<KillBox>();
        GameObject player = Stage.Player(Vector3.zero, Hazards);
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        EngineHost.Run(5, Frame);

        WalkTo(player, 5f);
        // After both boosts the player's cap is 4, while the level manager's GetMaxHealth reports
        // 2.
        int[] boosted = { health.MaxHealth, LevelProgressionManager.Instance.GetMaxHealth() };
        Stage.Hold(InputConstants.RIGHT, true);
        RunUntil(() => health.Health == 0, 2f);
        Stage.Hold(InputConstants.RIGHT, false);
        RunUntil(() => health.Health > 0, 4f);

        Assert.Equal(new[] { 4, 2 }, boosted);
        Assert.Equal(0f, player.transform.position.x, 3);
        // Respawned at x=0 with the cap still 4 and all 4 hearts.
        Assert.Equal(new[] { 4, 4 }, new[] { health.MaxHealth, health.Health });
    }

    [Fact]
    public void BeingSquashedBetweenAWallAndACrusherTakesAHeartAtEachSquashUntilThePlayerDies()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_PlayerHit, GameEventType.e_PlayerDied);
        // The two walls are three units high and leave a 0.6-unit gap around the player at x=0.
        // Only the right wall carries the squashing tag. The next test widens the gap to 0.7 and
        // expects nothing.
        Stage.Ground(-2f, -0.3f, 3f, 3f);
        Stage.Ground(0.3f, 2f, 3f, 3f).tag = TagConstants.SQUASHING;
        GameObject player = Stage.Player(Vector3.zero, Hazards);
        PlayerHealth health = player.GetComponent<PlayerHealth>();

        // No settling frames come first: the first squash must land within half a second of
        // spawning.
        RunUntil(() => health.Health < 3, 0.5f);
        EngineHost.Step(Frame);
        CharacterState squashed = Stage.States(player).State;
        RunUntil(() => health.Health == 0, 5f);

        Assert.Equal(CharacterState.STUNNED, squashed);
        // Each squash takes one heart, so 3 hearts give three hits and then the death.
        Assert.Equal(new[] { GameEventType.e_PlayerHit, GameEventType.e_PlayerHit, GameEventType.e_PlayerHit, GameEventType.e_PlayerDied }, events);
    }

    [Fact]
    public void TouchingASquashingWallAndAnotherWithRoomBetweenThemForTheFeetSquashesNothing()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        List<GameEventType> events = Listen(GameEventType.e_PlayerHit, GameEventType.e_PlayerDied);
        Stage.Ground(-2f, -0.35f, 3f, 3f);
        Stage.Ground(0.35f, 2f, 3f, 3f).tag = TagConstants.SQUASHING;
        GameObject player = Stage.Player(Vector3.zero, Hazards);

        EngineHost.RunSeconds(2f, Frame);

        Assert.Empty(events);
        // Two seconds pass with no hit, and all 3 starting hearts remain.
        Assert.Equal(3, player.GetComponent<PlayerHealth>().Health);
    }

    [Fact]
    public void ReachingTheFinishLineBeatsTheStageUnlocksTheNextSavesAndLoadsTheWorldMap()
    {
        Fresh();
        // The profile name decides the save file's name, checked below as the name followed by
        // GameData.bin.
        GameData.Instance.m_ProfileName = "Ann";
        // The two scenes the win is expected to load, first the loading screen and then the world
        // map.
        EngineHost.RegisterScene("LoadingScreen", () => new GameObject("LoadingScreen"));
        EngineHost.RegisterScene("WorldMap", () => new GameObject("WorldMap"));
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        // A WallJump ability at x=2 is picked up before the line, so the level summary lists it.
        Item(new Vector3(2f, 1f, 0f), Info(Collectable.CollectableType.e_Ability, i => i.m_AbilityType = GameData.Ability.e_WallJump));
        AudioSource music = FinishLine(5f);
        GameObject player = Stage.Player(Vector3.zero);
        EngineHost.Run(5, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        // Reaching the line at x=5 marks world 1, level 1 as beaten. The finish line's builder
        // sets world 1, level 2 to be unlocked.
        RunUntil(() => GameData.Instance.IsLevelBeaten(1, 1), 3f);
        EngineHost.RunSeconds(1.5f, Frame);
        // Right is still held, yet the player stops inside the line's span of 4.5 to 5.5. The
        // check allows 4 to 5.5.
        float stoppedAt = player.transform.position.x;
        EngineHost.RunSeconds(2f, Frame);
        UISprite[] summary = GameObject.Find("LevelSummary").GetComponentsInChildren<UISprite>();
        // Once the loading screen is up, the test drives LoadingLevelManager itself. It starts the
        // load and allows the switch, and one frame later the world map is the loaded level.
        RunUntil(() => Application.loadedLevelName == "LoadingScreen", 3.5f);
        LoadingLevelManager.Instance.StartLoadingLevel();
        LoadingLevelManager.Instance.EnableSwitchingToScene(true);
        EngineHost.Step(Frame);

        Assert.True(GameData.Instance.IsLevelUnlocked(1, 2));
        Assert.True(File.Exists(Path.Combine(m_Folder, "AnnGameData.bin")));
        Assert.InRange(stoppedAt, 4f, 5.5f);
        // The level music, played by the main camera that FinishLine builds, is silenced by the
        // win.
        Assert.Equal(0f, music.volume);
        Assert.Equal(new[] { "WallJump" }, Array.ConvertAll(summary, sprite => sprite.spriteName));
        Assert.Equal("WorldMap", Application.loadedLevelName);
    }

    [Fact]
    public void AWinCommitsWhatTheAttemptAddsToTheSavedProgressionAndSavedItemsStayHidden()
    {
        Fresh();
        GameData.Instance.m_MaxHealth = 4;
        GameData.LevelProgression saved = new GameData.LevelProgression();
        // The saved progression already holds the WallJump ability with its texture name, page
        // piece 3 and a best time of 1 s.
        saved.m_ItemsCollected.Add(Info(Collectable.CollectableType.e_Ability, i => { i.m_AbilityType = GameData.Ability.e_WallJump; i.m_TextureName = "WallJump"; }));
        saved.m_ComicBookPagePieces.Add(3);
        saved.m_BestTime = 1f;
        GameData.Instance.SetLevelProgression(1, 1, saved);
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        Collectable savedAbility = Item(new Vector3(2f, 1f, 0f), Info(Collectable.CollectableType.e_Ability, i => i.m_AbilityType = GameData.Ability.e_WallJump));
        Item(new Vector3(3.5f, 1f, 0f), Info(Collectable.CollectableType.e_ComicBookPage, i => i.m_ComicBookPagePiece = 3));
        Item(new Vector3(5f, 1f, 0f), Info(Collectable.CollectableType.e_ComicBookPage, i => i.m_ComicBookPagePiece = 4));
        Item(new Vector3(6.5f, 1f, 0f), Info(Collectable.CollectableType.e_Coin, i => i.m_NumberOfCoins = 5));
        Item(new Vector3(8f, 1f, 0f), Info(Collectable.CollectableType.e_HealthBoost));
        FinishLine(10f);
        GameObject player = Stage.Player(Vector3.zero);
        EngineHost.Run(5, Frame);
        // Read after the settling frames. The WallJump pickup already in the saved items starts
        // hidden, scale zero.
        Vector3 hidden = savedAbility.transform.parent.localScale;

        Stage.Hold(InputConstants.RIGHT, true);
        RunUntil(() => GameData.Instance.IsLevelBeaten(1, 1), 5f);
        // The run from x=0 to the line at x=10 takes longer than the saved best time of 1 s, so
        // the best time stays 1.
        EngineHost.RunSeconds(3.5f, Frame);
        GameData.LevelProgression progression = GameData.Instance.GetLevelProgression(1, 1);
        UISprite[] summary = GameObject.Find("LevelSummary").GetComponentsInChildren<UISprite>();

        Assert.Equal(Vector3.zero, hidden);
        // The hidden WallJump pickup is never taken, so the ability stays locked even though it is
        // among the saved items.
        Assert.False(GameData.Instance.IsAbilityUnlocked(GameData.Ability.e_WallJump));
        Assert.Equal(5u, GameData.Instance.NumberOfCoins);
        // Coins and pages are not in the item list. The saved ability stays and the new health
        // boost is added.
        Assert.Equal(new[] { Collectable.CollectableType.e_Ability, Collectable.CollectableType.e_HealthBoost }, progression.m_ItemsCollected.ConvertAll(i => i.m_CollectableType));
        // The saved piece 3 is not repeated, and the new piece 4 is added.
        Assert.Equal(new[] { 3, 4 }, progression.m_ComicBookPagePieces);
        Assert.Equal(3, GameData.Instance.GetNumberOfUnlockedComicPages());
        Assert.Equal(1f, progression.m_BestTime);
        Assert.Equal(4, GameData.Instance.PlayerMaxHealth);
        // The summary shows both items, the saved one first. Their sprites sit 100 units apart
        // horizontally.
        Assert.Equal(new[] { "WallJump", "HeartItem" }, Array.ConvertAll(summary, sprite => sprite.spriteName));
        Assert.Equal(100f, summary[1].transform.localPosition.x - summary[0].transform.localPosition.x);
    }

    [Fact]
    public void StartCountdownShowsItsSignsAndHoldsThePlayerUntilItEnds()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        GameObject player = Stage.Player(Vector3.zero);
        CameraFollow4 rig = Stage.CameraRig(player);
        GameObject sign = new GameObject("StartCountdown");
        sign.transform.parent = rig.transform;
        UISprite sprite = sign.AddComponent<UISprite>();
        sign.AddComponent<AudioSource>();
        sign.AddComponent<CustomAudioSource>();
        StartCountdown countdown = sign.AddComponent<StartCountdown>();
        countdown.m_StartTextures = new[] { "Three", "Two", "One", "Go" };
        countdown.m_TextureScales = new[] { Vector3.one, Vector3.one, Vector3.one, Vector3.one * 2f };
        countdown.m_Audioclips = new AudioClip[4];
        // Four signs at 0.5 s apart put the end of the countdown at about 2 s.
        countdown.m_TimeBetweenTexts = 0.5f;

        // Right is held from the start, so a player that moved during the countdown would leave
        // x=0.
        Stage.Hold(InputConstants.RIGHT, true);
        List<string> signs = new List<string>();
        // Steps at most 120 frames, two seconds, while the countdown component stays enabled. A
        // sprite name is recorded only when it differs from the last one recorded.
        for (int i = 0; i < 120 && countdown.enabled; i++)
        {
            EngineHost.Step(Frame);
            if (signs.Count == 0 || signs[signs.Count - 1] != sprite.spriteName)
            {
                signs.Add(sprite.spriteName);
            }
        }
        float heldAt = player.transform.position.x;
        float endedAt = Time.time;
        EngineHost.RunSeconds(1f, Frame);

        Assert.Equal(new[] { "Three", "Two", "One", "Go" }, signs);
        // About 2 s, with a small margin on each side for frame rounding.
        Assert.InRange(endedAt, 1.95f, 2.1f);
        Assert.Equal(0f, heldAt, 3);
        Assert.False(sprite.enabled);
        Assert.True(player.transform.position.x > 1f, "moves once the countdown is over");
    }

    [Fact]
    public void TimeManagerShowsTheTimeSpentInTheLevelAndTheBestTimeAndTheProfileCountsIt()
    {
        Fresh();
        // The timer runs for world 1, level 2, whose saved best time of 75.25 s is set next.
        GameData.Instance.SetCurrentLevel(1, 2);
        GameData.LevelProgression best = new GameData.LevelProgression();
        best.m_BestTime = 75.25f;
        GameData.Instance.SetLevelProgression(1, 2, best);
        Stage.Managers();
        UILabel current = TimeLabel(TimeManager.TimeType.e_CurrentLevelTime);
        UILabel bestTime = TimeLabel(TimeManager.TimeType.e_BestTime);

        // 65.5 s is 3930 frames.
        EngineHost.RunSeconds(65.5f, Frame);

        // The time is shown as minutes:seconds:milliseconds. 65.5 s starts with 01:05:, and 75.25
        // s shows as 01:15:250. Only the minutes and seconds of the running clock are pinned, and
        // the length of 9 fixes a three-digit millisecond field.
        Assert.StartsWith("01:05:", current.text);
        Assert.Equal(9, current.text.Length);
        Assert.Equal("01:15:250", bestTime.text);
        // The time the level manager counts is the same as what GameData reports as time spent, to
        // three decimal places.
        Assert.Equal(LevelProgressionManager.Instance.TimeSpentInLevel, GameData.Instance.GetTimeSpent(), 3);
    }

    [Fact]
    public void CustomAudioSourcePlaysOneShotsAndFadedLoopsAndPausesThemWithTheGame()
    {
        Fresh();
        GameObject speaker = new GameObject("Speaker");
        AudioSource source = speaker.AddComponent<AudioSource>();
        source.volume = 0.8f;
        // This one keeps its default fade-in time. The second speaker sets it to 0, to compare
        // against.
        CustomAudioSource sounds = speaker.AddComponent<CustomAudioSource>();
        GameObject unfaded = new GameObject("Unfaded");
        unfaded.AddComponent<AudioSource>().volume = 0.8f;
        CustomAudioSource instant = unfaded.AddComponent<CustomAudioSource>();
        instant.m_FadeInTime = 0f;
        // The shot lasts 0.5 s and the loop 1 s. The run below goes well past both.
        AudioClip shot = Clip("Shot", 0.5f);
        AudioClip loop = Clip("Loop", 1f);
        EngineHost.Step(Frame);

        sounds.PlayOneShot(shot);
        sounds.Play(loop, true);
        // CustomAudioSource plays clips through AudioSources on its own object, so the looping one
        // is found by its clip.
        AudioSource loopSource = Array.Find(speaker.GetComponents<AudioSource>(), s => s.clip == loop);
        instant.Play(loop, true);
        instant.PlayOneShot(shot);
        instant.Play(shot, false);
        // At 0.15 s the faded loop is still rising toward the speaker's volume of 0.8. The one
        // with no fade-in is already there.
        EngineHost.RunSeconds(0.15f, Frame);
        float fadingIn = loopSource.volume;
        float unfadedVolume = Array.Find(unfaded.GetComponents<AudioSource>(), s => s.clip == loop).volume;
        // At 0.65 s the 0.5 s shot has ended and the fade-in has reached 0.8.
        EngineHost.RunSeconds(0.5f, Frame);
        bool shotOver = !sounds.IsPlaying(shot);
        float fadedIn = loopSource.volume;
        // At 2.15 s, more than twice the loop's length, the loop is still playing.
        EngineHost.RunSeconds(1.5f, Frame);
        bool looping = loopSource.isPlaying && sounds.IsPlaying(loop);
        // With the time scale at 0 for three frames the loop pauses. Setting the scale back to 1
        // resumes it, and leaves later tests at normal speed.
        Time.timeScale = 0f;
        EngineHost.Run(3, Frame);
        bool paused = !loopSource.isPlaying;
        Time.timeScale = 1f;
        EngineHost.Step(Frame);
        bool resumed = loopSource.isPlaying;
        sounds.Stop(loop);
        // Half a second after Stop the loop's source has stopped too.
        EngineHost.RunSeconds(0.5f, Frame);

        Assert.InRange(fadingIn, 0.2f, 0.6f);
        Assert.Equal(0.8f, unfadedVolume, 3);
        Assert.Equal(0.8f, fadedIn, 3);
        Assert.Equal(new[] { true, true, true, true }, new[] { shotOver, looping, paused, resumed });
        Assert.False(loopSource.isPlaying);
    }

    [Fact]
    public void EnteringAMusicZoneFadesToItsMusicAndLeavingItFadesBack()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        AudioSource music = Music(Clip("LevelMusic", 60f));
        AudioClip levelMusic = music.clip;
        AudioClip caveMusic = Clip("CaveMusic", 60f);
        // Zone from x=3 to x=6 playing the cave clip.
        MusicZone(3f, 6f, caveMusic);
        GameObject player = Stage.Player(Vector3.zero, p => p.AddComponent<MusicChangeTriggerManager>());
        EngineHost.Run(5, Frame);

        WalkTo(player, 3.5f);
        EngineHost.RunSeconds(0.5f, Frame);
        // Half a second after entering, the level music is partway through fading out.
        float fadingOut = music.volume;
        EngineHost.RunSeconds(1.6f, Frame);
        AudioClip inside = music.clip;
        // By 2.1 s after entering, the cave clip has replaced the level music at full volume.
        float insideVolume = music.volume;
        WalkTo(player, 8f);
        // Leaving at x=8 fades back to the level clip, which is playing at full volume 2.5 s
        // later.
        EngineHost.RunSeconds(2.5f, Frame);

        Assert.InRange(fadingOut, 0.1f, 0.9f);
        Assert.Same(caveMusic, inside);
        Assert.Equal(1f, insideVolume);
        Assert.Same(levelMusic, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void LeavingAMusicZoneInsideAnotherPlaysTheOthersMusic()
    {
        Fresh();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        AudioSource music = Music(Clip("LevelMusic", 60f));
        AudioClip cave = Clip("CaveMusic", 60f);
        AudioClip lake = Clip("LakeMusic", 60f);
        // The zones overlap from x=6 to x=8.
        MusicZone(2f, 8f, cave);
        MusicZone(6f, 12f, lake);
        GameObject player = Stage.Player(Vector3.zero, p => p.AddComponent<MusicChangeTriggerManager>());
        EngineHost.Run(5, Frame);

        // At x=7 the player is in both zones and hears the cave clip, the zone entered first.
        WalkTo(player, 7f);
        EngineHost.RunSeconds(2.1f, Frame);
        AudioClip inBoth = music.clip;
        // At x=10 the player has left the cave zone but is still inside the lake zone, so the lake
        // clip plays.
        WalkTo(player, 10f);
        EngineHost.RunSeconds(2.1f, Frame);

        Assert.Same(cave, inBoth);
        Assert.Same(lake, music.clip);
        Assert.Equal(1f, music.volume);
    }

    // ---- builders ----

    // The main camera playing the level's music through its MusicManager.
    static AudioSource Music(AudioClip levelMusic)
    {
        // Tagged MainCamera and placed ten units in front of the level's plane at z=0.
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 1f, -10f);
        camera.AddComponent<Camera>();
        AudioSource music = camera.AddComponent<AudioSource>();
        music.clip = levelMusic;
        music.loop = true;
        // The music source is returned so tests can read its clip, volume and playing state.
        camera.AddComponent<MusicManager>();
        return music;
    }

    // A music zone from left to right with the zone's clip.
    static MusicChangeTrigger MusicZone(float left, float right, AudioClip clip)
    {
        // The zone's span comes from Stage.Zone. Only the clip is set here.
        MusicChangeTrigger trigger = Stage.Zone<MusicChangeTrigger>("MusicZone", left, right);
        trigger.m_MusicToPlay = clip;
        return trigger;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // One channel at 44100 Hz, so the length is seconds × 44100 samples, truncated. 60 s gives
        // 2,646,000 samples and 0.5 s gives 22,050.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
    }

    static UILabel TimeLabel(TimeManager.TimeType type)
    {
        GameObject label = new GameObject("Time");
        UILabel text = label.AddComponent<UILabel>();
        // The TimeManager sits on the same object as the UILabel, and the tests read their times
        // from that label's text.
        label.AddComponent<TimeManager>().m_TimeType = type;
        return text;
    }

    // The finish line at x, and what it reaches for: the main camera playing the level's music,
    // and under the UI root the menus' manager and the level summary popup, which pops up over the
    // line and lists the items collected.
    static AudioSource FinishLine(float x)
    {
        AudioSource music = Music(Clip("LevelMusic", 60f));

        GameObject line = new GameObject("Win");
        // The trigger spans x-0.5 to x+0.5 and two units up from the ground.
        line.layer = LayerMask.NameToLayer("Ignore Raycast");
        line.transform.position = new Vector3(x, 1f, 0f);
        BoxCollider box = line.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 2f);
        line.AddComponent<AudioSource>();
        Win win = line.AddComponent<Win>();
        win.fireworksEffects = new GameObject("Fireworks");
        win.fireworksEffects.SetActive(false);
        // These are the world and level the tests expect to be unlocked by the win, 1 and 2.
        win.m_WorldUnlocked = 1;
        win.m_LevelUnlocked = 2;

        GameObject ui = new GameObject("UI");
        ui.AddComponent<UIManager>();
        // Named LevelSummary because the tests find it with GameObject.Find.
        GameObject summary = new GameObject("LevelSummary");
        summary.transform.parent = ui.transform;
        summary.AddComponent<UIPanel>();
        summary.AddComponent<WorldMapPopup>().m_ObjectWherePopsUp = line;
        // The item template is left unparented. GetComponentsInChildren on LevelSummary in the
        // tests therefore finds only the sprites added for items.
        GameObject itemSprite = new GameObject("ItemSprite");
        itemSprite.AddComponent<UISprite>();
        summary.AddComponent<ItemManager>().m_ItemPrefab = itemSprite;
        return music;
    }

    // The death fade: a black overlay in front of the camera, and the glow camera it switches.
    static Renderer DeathFade()
    {
        new GameObject("GlowInTheDarkCamera").AddComponent<Camera>();
        GameObject overlay = new GameObject("DeathFade");
        Renderer renderer = overlay.AddComponent<MeshRenderer>();
        // Reading renderer.material gives the renderer its own material instance, the same one the
        // death test polls for alpha.
        renderer.material.color = Color.black;
        overlay.AddComponent<CameraDeathFade>();
        return renderer;
    }

    // A checkpoint around x: a trigger two units high standing on the ground, on the Ignore
    // Raycast layer out of the controller's rays.
    static RespawnPoint Checkpoint(float x)
    {
        GameObject point = new GameObject("RespawnPoint");
        point.layer = LayerMask.NameToLayer("Ignore Raycast");
        // The trigger spans x-0.5 to x+0.5, so a player spawned at x finds itself inside it.
        point.transform.position = new Vector3(x, 1f, 0f);
        BoxCollider box = point.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 2f);
        return point.AddComponent<RespawnPoint>();
    }

    // What the player prefab adds for hazards: the relays of ray contacts to enemies, spikes and
    // platforms, the squash, a short invulnerability after each hit and a knock-back of three
    // units a second.
    static void Hazards(GameObject player)
    {
        player.AddComponent<EnemyManager>();
        player.AddComponent<PlatformManager>();
        player.AddComponent<SquashManager>();
        // The spikes test relies on this 1.5 s window: its second HitBox.Damage call comes 1.5 s
        // after the first hit.
        player.GetComponent<PlayerHealth>().m_InvulnerableTime = 1.5f;
        player.GetComponent<StunMovement>().m_Stun.m_StunSpeed = 3f;
    }

    // A strip of spikes from left to right on the ground, half a unit high: solid to the
    // controller's rays, tagged Spikes, hurting the player through its PlayerCollisionManager.
    static GameObject Spikes(float left, float right)
    {
        GameObject spikes = Stage.Ground(left, right, 0.5f, 0.5f);
        spikes.name = "Spikes";
        spikes.tag = TagConstants.SPIKES;
        spikes.AddComponent<PlayerCollisionManager>();
        spikes.AddComponent<DamageToPlayerManager>();
        return spikes;
    }

    // The player's two models, normal and invincible, each with its animator, and three coins a
    // turn of invincibility that lasts two seconds.
    static void Models(GameObject player)
    {
        InvincibilityManager.InvincibilityDetails details = player.GetComponent<InvincibilityManager>().m_InvincibilityDetails;
        // Three coins start a turn lasting two seconds. The invincibility tests' coin spacing and
        // timings count on these numbers.
        details.m_InvincibleNumberOfCoins = 3;
        details.m_InvincibleTime = 2f;
        details.m_NormalGameObject = Model(player, "Clown");
        details.m_InvincibleGameObject = Model(player, "Invincible");
    }

    static GameObject Model(GameObject player, string name)
    {
        GameObject model = new GameObject(name);
        // Parented at the player's origin, so either model moves with the player. The
        // invincibility test reads which of the two is active.
        model.transform.parent = player.transform;
        model.transform.localPosition = Vector3.zero;
        model.AddComponent<Animation>();
        model.AddComponent<NewHeroAnimator>();
        return model;
    }

    // Steps frames until the condition holds, for at most the given seconds.
    static void RunUntil(Func<bool> condition, float seconds)
    {
        // The condition is checked before each step, so no frame is stepped when it already holds.
        // A limit of 0.5 s allows about 30 steps.
        for (int i = 0; i < seconds / Frame && !condition(); i++)
        {
            EngineHost.Step(Frame);
        }
        // Fails the test if the limit runs out first. The message gives the limit in seconds.
        Assert.True(condition(), "reached within " + seconds + " s");
    }

    // Holds Right until the player is past x, then lets go.
    static void WalkTo(GameObject player, float x)
    {
        Stage.Hold(InputConstants.RIGHT, true);
        // Up to 600 frames, ten seconds. Right is released afterwards even if the caller held it
        // before the call.
        for (int i = 0; i < 600 && player.transform.position.x < x; i++)
        {
            EngineHost.Step(Frame);
        }
        Stage.Hold(InputConstants.RIGHT, false);
        Assert.True(player.transform.position.x >= x, "walked to " + x);
    }

    void Fresh()
    {
        EngineHost.Reset();
        // A new GUID in the folder name gives every test its own save folder.
        m_Folder = Path.Combine(Path.GetTempPath(), "LevelPlayTests-" + Guid.NewGuid());
        EngineHost.SetDataFolder(m_Folder);
        // Runs after the host is reset and the data folder set, so the cleared singletons are not
        // reused from an earlier test.
        ForgetSingletons();
    }

    static void ForgetSingletons()
    {
        foreach (Type type in new[] { typeof(GameData), typeof(GameSettings), typeof(LoadingLevelManager) })
        {
            // Sets each class's private static s_Instance to null. If a class had no such field,
            // GetField would return null and the call would throw.
            type.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards. The cleanup
        // therefore runs once per test.
        ForgetSingletons();
        // m_Folder is null if Fresh never ran. The folder may not exist if nothing was saved.
        // Deletion is recursive.
        if (m_Folder != null && Directory.Exists(m_Folder))
        {
            Directory.Delete(m_Folder, true);
        }
    }

    // Records the events of the given types as they are sent, once the level's event manager is up.
    static List<GameEventType> Listen(params GameEventType[] types)
    {
        List<GameEventType> events = new List<GameEventType>();
        foreach (GameEventType type in types)
        {
            // The per-iteration copy gives each listener the type it was registered for.
            GameEventType heard = type;
            // The event's data is ignored. Types are appended in the order they are sent, which
            // the tests compare against exact sequences.
            EventManager.Instance.RegisterListener(type, data => events.Add(heard));
        }
        return events;
    }

    static CollectableInfo Info(Collectable.CollectableType type, Action<CollectableInfo> fill = null)
    {
        CollectableInfo info = new CollectableInfo();
        info.m_CollectableType = type;
        // With no fill only the type is set, as for the hearts and boosts.
        if (fill != null)
        {
            fill(info);
        }
        return info;
    }

    // A pickup as the level's prefabs hold it: the item's trigger, on the Collectibles layer out of
    // the controller's rays, under a parent with a renderer, which the item shrinks to hide itself.
    static Collectable Item(Vector3 at, CollectableInfo info)
    {
        GameObject holder = new GameObject("Pickup");
        // The holder stands at the given point, and the item sits at its origin as a child.
        holder.transform.position = at;
        holder.AddComponent<MeshRenderer>();
        GameObject item = new GameObject("Item");
        item.layer = LayerMask.NameToLayer(LayerConstants.COLLECTIBLES);
        item.transform.parent = holder.transform;
        item.transform.localPosition = Vector3.zero;
        item.AddComponent<SphereCollider>().isTrigger = true;
        // The returned Collectable lets tests read its parent's scale and its own active state.
        Collectable collectable = item.AddComponent<Collectable>();
        collectable.m_CollectableInfo = info;
        return collectable;
    }
}
