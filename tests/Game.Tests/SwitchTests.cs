/*
 * Exercises the game's switches and the level objects they drive. Each test builds its scene in
 * code with Stage and the helpers at the end, then steps EngineHost at 60 frames a second. The on
 * and off states a switch sends on the event bus are recorded by Sent, which listens only from the
 * moment it is called, so most tests call it after a first frame. Values are mostly captured into
 * locals during the run and asserted together at the end. Objects that read their fields on waking
 * are built inactive, filled in by a build callback, then switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SwitchTests
{
    /// <summary>
    /// One frame at 60 frames a second; 30 of them make the 0.5 s intervals that several tests
    /// count.
    /// </summary>
    const float Frame = 1f / 60f;

    [Fact]
    public void PlayerWalkingIntoASwitchShowsItsObjectsChangesItsColourAndSoundsItUntilRespawning()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        GameObject bridge = new GameObject("Bridge");
        AudioClip onSound = Clip("On"), offSound = Clip("Off");
        // The volume spans x 2.5 to 3.5 and answers only objects tagged Player, such as the
        // player's hit box.
        ObjectSwitch lever = SwitchVolume<ObjectSwitch>(3f, s =>
        {
            s.AddComponent<EnterTriggerSwitch>().m_TagThatTriggersSwitch = TagConstants.PLAYER;
            ObjectSwitch objects = s.GetComponent<ObjectSwitch>();
            objects.m_TriggeredObjects = new[] { bridge };
            Child(s, "Lamp").AddComponent<MeshRenderer>();
            s.AddComponent<ColorChangeSwitchStateHandler>().m_SwitchedOnColor = new Color(0f, 1f, 0f, 1f);
            s.AddComponent<AudioSource>();
            s.AddComponent<CustomAudioSource>();
            SoundSwitchStateHandler sound = s.AddComponent<SoundSwitchStateHandler>();
            sound.m_SwitchOnSound = onSound;
            sound.m_SwitchOffSound = offSound;
        });
        // The only renderer under the switch is the lamp child's, whose colour the test follows.
        Renderer lamp = lever.GetComponentInChildren<Renderer>();
        CustomAudioSource audioSource = lever.GetComponent<CustomAudioSource>();
        GameObject player = Stage.Player(Vector3.zero);

        EngineHost.RunSeconds(0.5f);
        bool bridgeShownBefore = bridge.activeSelf;
        Color lampBefore = lamp.material.color;
        Stage.Hold(InputConstants.RIGHT, true);
        // The hit box is 0.7 wide, so its right edge meets the volume at x 2.5 when the player's
        // centre is near 2.15, inside the range asserted below.
        EventBusTests.RunUntil(() => bridge.activeSelf, 3f);
        EngineHost.Step(Frame);
        float playerX = player.transform.position.x;
        Color lampOn = lamp.material.color;
        bool onSounded = audioSource.IsPlaying(onSound), offSoundedBefore = audioSource.IsPlaying(offSound);
        // The respawn event comes while the player is still inside, yet the switch goes back off:
        // bridge hidden, lamp white and the off sound playing.
        Send(GameEventType.e_PlayerRespawn);
        EngineHost.Step(Frame);

        Assert.False(bridgeShownBefore);
        Assert.Equal(Color.white, lampBefore);
        Assert.InRange(playerX, 2f, 3f);
        Assert.Equal(new Color(0f, 1f, 0f, 1f), lampOn);
        Assert.True(onSounded && !offSoundedBefore, "the on sound plays on entering");
        Assert.False(bridge.activeSelf);
        Assert.Equal(Color.white, lamp.material.color);
        Assert.True(audioSource.IsPlaying(offSound), "the off sound plays on respawning");
    }

    [Fact]
    public void TriggerSwitchThatStaysToggledFindsThePlayersHitBoxAndEnterTriggerSwitchOnlyAnswersItsTag()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        // Volumes at x 2, 4 and 6: one that stays on after the player leaves, one that turns off
        // on leaving, and one that answers only the Enemy tag.
        Switch staying = SwitchVolume<Switch>(2f, s => s.AddComponent<TriggerSwitch>().m_StaysToggled = true);
        Switch leaving = SwitchVolume<Switch>(4f, s => s.AddComponent<TriggerSwitch>());
        Switch forEnemies = SwitchVolume<Switch>(6f, s => s.AddComponent<EnterTriggerSwitch>().m_TagThatTriggersSwitch = TagConstants.ENEMY);
        GameObject player = Stage.Player(Vector3.zero);
        EngineHost.Step(Frame);
        List<bool> stayingSent = Sent(staying), leavingSent = Sent(leaving), enemySent = Sent(forEnemies);

        Stage.Hold(InputConstants.RIGHT, true);
        // x 8 is past all three volumes, so the player has both entered and left each one.
        EventBusTests.RunUntil(() => player.transform.position.x > 8f, 6f);

        Assert.Equal(new[] { true }, stayingSent);
        Assert.Equal(new[] { true, false }, leavingSent);
        Assert.Empty(enemySent);
    }

    [Fact]
    public void BumpSwitchTurnsOnWhenThePlayerLandsOnItAndOffAfterItsTimeButNotForEnemies()
    {
        EngineHost.Reset();
        Stage.Managers();
        // Both switches are 2 wide, with their tops at 0, and stay on for 0.5 s once bumped.
        BumpSwitch bump = PlatformSwitchBox<BumpSwitch>(0f, b => b.m_SwitchOnTime = 0.5f);
        BumpSwitch enemyBump = PlatformSwitchBox<BumpSwitch>(10f, b => b.m_SwitchOnTime = 0.5f);
        Rider(new Vector3(0f, 1f, 0f));
        // The tag is set in build, before the rider wakes, overriding the Player tag that Stage
        // gives it.
        Rider(new Vector3(10f, 1f, 0f), e => e.tag = TagConstants.ENEMY);
        EngineHost.Step(Frame);
        List<bool> sent = Sent(bump.GetComponent<Switch>()), enemySent = Sent(enemyBump.GetComponent<Switch>());

        // By 0.4 s the rider has landed and the switch is on, but less than its 0.5 s on time has
        // passed.
        EngineHost.RunSeconds(0.4f);
        List<bool> landed = new List<bool>(sent);
        // At 1 s in all, the switch has gone off, though the rider still stands on it.
        EngineHost.RunSeconds(0.6f);
        List<bool> stoodOn = new List<bool>(sent);
        // One frame of the jump key lifts the rider off, and landing bumps the switch on again;
        // both riders read the same key, so the enemy-tagged one jumps too and its switch still
        // sends nothing.
        Stage.Hold(InputConstants.JUMP, true);
        EngineHost.Step(Frame);
        Stage.Hold(InputConstants.JUMP, false);
        EngineHost.RunSeconds(1.2f);

        Assert.Equal(new[] { true }, landed);
        Assert.Equal(new[] { true, false }, stoodOn);
        Assert.Equal(new[] { true, false, true }, sent);
        Assert.Empty(enemySent);
    }

    [Fact]
    public void SwitchPlatformPressedByThePlayerActivatesPlatformsOneAfterAnotherAndReleasedStopsThemAtOnce()
    {
        EngineHost.Reset();
        Stage.Managers();
        // Ground left of the button, with its top 0.5 below the button's top, for the player to
        // walk down onto.
        Stage.Ground(-10f, -1f, -0.5f);
        Platform[] platforms = new Platform[3];
        for (int i = 0; i < platforms.Length; i++)
        {
            platforms[i] = new GameObject("Platform" + i).AddComponent<Platform>();
            platforms[i].transform.position = new Vector3(10f + 3f * i, 0f, 0f);
            platforms[i].gameObject.AddComponent<BoxCollider>();
        }
        SwitchPlatform button = PlatformSwitchBox<SwitchPlatform>(0f, b =>
        {
            // m_Delay of 0.5 s spaces the activations about 30 frames apart, as asserted below.
            b.m_CollisionDirection = RC_Direction.DOWN;
            b.m_Speed = 10f;
            PlatformSwitch platformSwitch = b.gameObject.AddComponent<PlatformSwitch>();
            platformSwitch.m_TriggeredPlatforms = platforms;
            platformSwitch.m_Delay = 0.5f;
        });
        Rider(Vector3.zero);

        int[] activatedOnFrame = { -1, -1, -1 };
        // 90 frames (1.5 s) record the first frame on which each platform reports active.
        for (int frame = 0; frame < 90; frame++)
        {
            EngineHost.Step(Frame);
            for (int i = 0; i < platforms.Length; i++)
            {
                if (activatedOnFrame[i] < 0 && platforms[i].IsActive)
                {
                    activatedOnFrame[i] = frame;
                }
            }
        }
        Stage.Hold(InputConstants.LEFT, true);
        // Walking off the button turns the first platform off, and by then the later two are off
        // as well, with no delay.
        EventBusTests.RunUntil(() => !platforms[0].IsActive, 2f);

        Assert.InRange(activatedOnFrame[0], 1, 10);
        Assert.InRange(activatedOnFrame[1] - activatedOnFrame[0], 29, 31);
        Assert.InRange(activatedOnFrame[2] - activatedOnFrame[1], 29, 31);
        Assert.False(platforms[1].IsActive || platforms[2].IsActive);
        Assert.True(button.transform.position.y > -0.5f, "the button rose past half its travel");
    }

    [Fact]
    public void StunSwitchIsOnWhileThePlayersJumpStunsItsEnemyAndGoesOffOnDamageOrDeathUnlessItStaysOn()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 100f, 0f);
        // Enemies at x 0, 30 and 60: the first two take 3 hits, and the third dies in 1 hit and
        // keeps its switch on after death.
        StunSwitch timed = StunnedEnemy(0f, 3, false);
        StunSwitch damaged = StunnedEnemy(30f, 3, false);
        StunSwitch killed = StunnedEnemy(60f, 1, true);
        foreach (StunSwitch stunSwitch in new[] { timed, damaged, killed })
        {
            // Each player's feet start at y 3, 2 above the top of its enemy's 1-high box, so it
            // falls onto that enemy's head; the EnemyManager is added before the player wakes.
            Stage.Player(stunSwitch.transform.position + Vector3.up * 2.5f, p => p.AddComponent<EnemyManager>());
        }
        EngineHost.Step(Frame);
        List<bool> timedSent = Sent(timed.GetComponent<Switch>()), damagedSent = Sent(damaged.GetComponent<Switch>()), killedSent = Sent(killed.GetComponent<Switch>());

        // The jump stuns the enemy, which turns its switch on; the test waits up to 1 s for the
        // first one.
        EventBusTests.RunUntil(() => timedSent.Count == 1, 1f);
        List<bool> stunned = new List<bool>(timedSent);
        EngineHost.RunSeconds(0.3f);
        // 0.3 s into the 1 s stun, the 3-hit enemy survives its hit and the 1-hit enemy dies.
        damaged.m_EnemyHealth.Damage(null);
        killed.m_EnemyHealth.Damage(null);
        // This copy is made before any frame runs, so the off state asserted for it is sent during
        // the Damage call.
        List<bool> damagedAfterHit = new List<bool>(damagedSent);
        // 1 s more takes the untouched enemy past its 1 s stun, so its switch goes off by itself.
        EngineHost.RunSeconds(1f);

        Assert.Equal(new[] { true }, stunned);
        Assert.Equal(new[] { true, false }, damagedAfterHit);
        Assert.Equal(new[] { true, false }, timedSent);
        Assert.Equal(new[] { true }, killedSent);
    }

    [Fact]
    public void DeathSwitchFollowsWhetherItsEnemyIsDeadOrAliveEitherWayRound()
    {
        EngineHost.Reset();
        Stage.Managers();
        // One switch turns on when its enemy dies, the other when its enemy comes back alive.
        Switch onDeath = DeathSwitchFor(Enemy(0f), true);
        Switch onLife = DeathSwitchFor(Enemy(10f), false);
        EngineHost.Step(Frame);
        List<bool> onDeathSent = Sent(onDeath), onLifeSent = Sent(onLife);

        onDeath.GetComponent<DeathSwitch>().m_EnemyHealth.Damage(null);
        onLife.GetComponent<DeathSwitch>().m_EnemyHealth.Damage(null);
        EngineHost.Step(Frame);
        // After the kill, only the on-death switch has sent anything.
        List<bool> onDeathKilled = new List<bool>(onDeathSent), onLifeKilled = new List<bool>(onLifeSent);
        foreach (Switch lever in new[] { onDeath, onLife })
        {
            // A pooled enemy comes back by being switched on again.
            GameObject enemy = lever.GetComponent<DeathSwitch>().m_EnemyHealth.gameObject;
            enemy.SetActive(false);
            enemy.SetActive(true);
        }

        // Coming back alive makes the on-death switch send off and the on-life switch send on.
        Assert.Equal(new[] { true }, onDeathKilled);
        Assert.Empty(onLifeKilled);
        Assert.Equal(new[] { true, false }, onDeathSent);
        Assert.Equal(new[] { true }, onLifeSent);
    }

    // A death switch following the enemy, on a lever of its own.
    static Switch DeathSwitchFor(EnemyHealth enemy, bool switchOnOnDeath)
    {
        // Health 1 lets a single Damage call kill the enemy; the enemy is switched on before the
        // lever, so it is awake first.
        enemy.m_MaxHealth = 1;
        enemy.gameObject.SetActive(true);
        GameObject lever = new GameObject("DeathSwitch");
        // The lever stays inactive until its enemy and its direction flag are set.
        lever.SetActive(false);
        Switch result = lever.AddComponent<Switch>();
        DeathSwitch deathSwitch = lever.AddComponent<DeathSwitch>();
        deathSwitch.m_EnemyHealth = enemy;
        deathSwitch.m_SwitchOnOnDeath = switchOnOnDeath;
        lever.SetActive(true);
        return result;
    }

    [Fact]
    public void DraggableSwitchIsOnOnceThePlayerPushesItsCrateToTheFinishAndHoldsItBetweenStartAndFinish()
    {
        EngineHost.Reset();
        // Unlocked abilities live in the shared GameData; clearing them at the start and again
        // before the asserts keeps the push/pull unlock from reaching other tests, even when an
        // assert fails.
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        // A crate on the controller, dragged by the player from x 2; the switch is on from x 4.
        GameObject crate = new GameObject("Crate");
        crate.SetActive(false);
        crate.tag = "Draggable";
        // The crate's default 1-unit box, centred at y 0.5, rests on the ground top at 0, and its
        // 0.5-long rays just reach its faces.
        crate.transform.position = new Vector3(2f, 0.5f, 0f);
        crate.AddComponent<BoxCollider>();
        NewRaycastCharacterController controller = crate.AddComponent<NewRaycastCharacterController>();
        controller.m_FeetColliders = Rays(RC_Direction.DOWN, 0.5f);
        controller.m_HeadColliders = Rays(RC_Direction.UP, 0.5f);
        RaycastCollider[] right = Rays(RC_Direction.RIGHT, 0.5f), left = Rays(RC_Direction.LEFT, 0.5f);
        controller.m_SideColliders = new[] { right[0], right[1], right[2], left[0], left[1], left[2] };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_BackgroundLayer = LayerMask.NameToLayer(LayerConstants.DEFAULT);
        crate.AddComponent<CollisionManager>();
        crate.AddComponent<AudioSource>();
        crate.AddComponent<CustomAudioSource>();
        crate.AddComponent<Draggable>();
        Switch lever = crate.AddComponent<Switch>();
        crate.AddComponent<DraggableSwitch>().m_TriggeringOffset = 2f;
        crate.SetActive(true);
        GameObject player = Stage.Player(Vector3.zero);
        // Push/pull is unlocked for this player's controller before the player can drag the crate.
        GameData.Instance.UnlockAbility(GameData.Ability.e_PushPull, player.GetComponent<NewRaycastCharacterController>());
        EngineHost.Step(Frame);
        List<bool> sent = Sent(lever);

        // Push/pull is held on the run key.
        Stage.Hold(InputConstants.RUN, true);
        Stage.Hold(InputConstants.RIGHT, true);
        // After 1.6 s the crate has not yet reached the on point, so nothing is sent; 1 s later it
        // has, and the switch is on.
        EngineHost.RunSeconds(1.6f);
        List<bool> atMidway = new List<bool>(sent);
        EngineHost.RunSeconds(1f);
        float pushedTo = crate.transform.position.x;
        List<bool> pushed = new List<bool>(sent);
        Stage.Hold(InputConstants.RIGHT, false);
        // Holding left with run still held pulls the crate; in 2 s it comes back to x 2, below the
        // on point, and the switch sends off.
        Stage.Hold(InputConstants.LEFT, true);
        EngineHost.RunSeconds(2f);
        GameData.Instance.ResetUnlockedAbilities();

        Assert.Empty(atMidway);
        Assert.Equal(new[] { true }, pushed);
        Assert.Equal(4f, pushedTo, 1);
        Assert.Equal(CharacterState.PULLING, Stage.States(player).State);
        Assert.Equal(new[] { true, false }, sent);
        Assert.Equal(2f, crate.transform.position.x, 1);
    }

    // Three rays of the given length along the direction, spread across the side they leave from.
    static RaycastCollider[] Rays(RC_Direction direction, float distance)
    {
        bool vertical = direction == RC_Direction.UP || direction == RC_Direction.DOWN;
        RaycastCollider[] rays = new RaycastCollider[3];
        for (int i = 0; i < rays.Length; i++)
        {
            rays[i] = new RaycastCollider();
            rays[i].direction = direction;
            rays[i].distance = distance;
            // i of 0, 1 and 2 give offsets of −0.3, 0 and 0.3; up and down rays spread along x,
            // side rays along y.
            float offset = (i - 1) * 0.3f;
            rays[i].offset = vertical ? new Vector3(offset, 0f, 0f) : new Vector3(0f, offset, 0f);
        }
        return rays;
    }

    [Fact]
    public void VisualSwitchesFadeAndCutOutTheirObjectsPlayTheirClipAndShowTheGlowCamera()
    {
        EngineHost.Reset();
        Stage.Managers();
        FadeObject fading = new GameObject("Wall").AddComponent<MeshRenderer>().gameObject.AddComponent<FadeObject>();
        // The alpha goes from 1 to 0.2 over 1 s, so after 0.5 s it is 1 − 0.8 × 0.5 = 0.6.
        fading.m_FadeTime = 1f;
        fading.m_FadedAlpha = 0.2f;
        FadeCutOutObject cutOut = new GameObject("Foreground").AddComponent<MeshRenderer>().gameObject.AddComponent<FadeCutOutObject>();
        // The queue before any switch acts, which switching off brings back.
        int queue = cutOut.renderer.material.renderQueue;
        Camera glowCamera = new GameObject("GlowInTheDarkCamera").AddComponent<Camera>();
        GameObject levers = new GameObject("Levers");
        // All four switches share one inactive object, so their fields are set before they wake.
        levers.SetActive(false);
        Switch[] switches =
        {
            levers.AddComponent<FadeSwitch>(),
            levers.AddComponent<FadeCutOutSwitch>(),
            levers.AddComponent<GlowInTheDarkCameraSwitch>(),
            levers.AddComponent<AnimationSwitch>(),
        };
        levers.GetComponent<FadeSwitch>().m_FadeObjects = new[] { fading };
        levers.GetComponent<FadeCutOutSwitch>().m_FadeObjects = new[] { cutOut };
        AnimationSwitch animationSwitch = levers.GetComponent<AnimationSwitch>();
        animationSwitch.m_SwitchedOnAnimationName = "Open";
        animationSwitch.m_SwitchedOffAnimationName = "Close";
        Animation animation = Child(levers, "Door").AddComponent<Animation>();
        // Each clip lasts 0.5 s, so when Open is read 1.1 s later it is held at its end time of
        // 0.5.
        animation.AddClip(new AnimationClip { length = 0.5f }, "Open");
        animation.AddClip(new AnimationClip { length = 0.5f }, "Close");
        levers.SetActive(true);

        EngineHost.Step(Frame);
        bool glowBefore = glowCamera.enabled;
        foreach (Switch lever in switches) lever.SwitchOn();
        EngineHost.RunSeconds(0.5f);
        float halfFaded = fading.renderer.material.color.a;
        EngineHost.RunSeconds(0.6f);
        float faded = fading.renderer.material.color.a;
        float cutOutFlag = cutOut.renderer.material.GetFloat(PropertyConstants.CUT_OUT_ENABLED);
        int cutOutQueue = cutOut.renderer.material.renderQueue;
        bool glowOn = glowCamera.enabled;
        bool opened = animation["Open"].enabled && !animation["Close"].enabled;
        float openHeldAt = animation["Open"].time;
        foreach (Switch lever in switches) lever.SwitchOff();
        // The 1.1 s covers the 1 s fade back, so the alpha returns to 1.
        EngineHost.RunSeconds(1.1f);

        Assert.False(glowBefore);
        Assert.Equal(0.6f, halfFaded, 2);
        Assert.Equal(0.2f, faded, 3);
        Assert.Equal(1f, cutOutFlag);
        Assert.Equal(RenderQueueConstants.TRANSPARENT_CUT_OUT_RENDER_QUEUE, cutOutQueue);
        Assert.True(glowOn);
        Assert.True(opened);
        Assert.Equal(0.5f, openHeldAt, 3);
        Assert.True(animation["Close"].enabled && !animation["Open"].enabled, "closed");
        Assert.Equal(1f, fading.renderer.material.color.a, 3);
        Assert.Equal(0f, cutOut.renderer.material.GetFloat(PropertyConstants.CUT_OUT_ENABLED));
        Assert.Equal(queue, cutOut.renderer.material.renderQueue);
        Assert.False(glowCamera.enabled);
    }

    [Fact]
    public void FadeToBlackScreenSwitchDarkensTheScreenWhereTheGlowCameraComesOnAndLightsItAgain()
    {
        EngineHost.Reset();
        Stage.Managers();
        Camera glowCamera = new GameObject("GlowInTheDarkCamera").AddComponent<Camera>();
        Renderer overlay = new GameObject("DeathFade").AddComponent<MeshRenderer>();
        overlay.gameObject.AddComponent<CameraDeathFade>();
        FadeToBlackScreenSwitch lever = new GameObject("FadeToBlackScreenSwitch").AddComponent<FadeToBlackScreenSwitch>();
        List<GameEventType> blackScreens = new List<GameEventType>();
        // Counts the e_DeathScreenBlack events; exactly one is asserted over the whole on and off
        // cycle.
        EventManager.Instance.RegisterListener(GameEventType.e_DeathScreenBlack, data => blackScreens.Add(GameEventType.e_DeathScreenBlack));

        // A first second of running leaves the overlay hidden and the glow camera off before the
        // lever acts.
        EngineHost.RunSeconds(1f);
        bool litAtStart = !overlay.enabled && !glowCamera.enabled;
        lever.SwitchOn();
        // 0.6 s brings the overlay to full alpha and switches the glow camera on.
        EngineHost.RunSeconds(0.6f);
        float dark = overlay.material.color.a;
        bool glowInTheDark = glowCamera.enabled;
        lever.SwitchOff();
        // Switching off clears the overlay back to alpha 0 within 0.6 s, then hides it, with the
        // glow camera off again.
        EngineHost.RunSeconds(0.6f);

        Assert.True(litAtStart);
        Assert.Equal(1f, dark, 3);
        Assert.True(glowInTheDark);
        Assert.Single(blackScreens);
        Assert.Equal(0f, overlay.material.color.a, 3);
        Assert.False(overlay.enabled);
        Assert.False(glowCamera.enabled);
    }

    [Fact]
    public void TweenEventSwitchStartsItsTweensAndOnSwitchOffLetsThemRunHaltsThemOrSendsThemBack()
    {
        EngineHost.Reset();
        Stage.Managers();
        // Doors at y 0, 3 and 6 each move 4 right in 2 s, 2 units a second: on switch off, one
        // keeps going, one halts and one goes back.
        TweenEventSwitch running = TweenDoor(0f, false, false);
        TweenEventSwitch halting = TweenDoor(3f, true, false);
        TweenEventSwitch returning = TweenDoor(6f, true, true);
        TweenEventSwitch[] doors = { running, halting, returning };

        EngineHost.RunSeconds(0.5f);
        float idleX = running.transform.position.x;
        foreach (TweenEventSwitch door in doors) door.SwitchOn();
        // 1 s at 2 units a second puts each door at x 2.
        EngineHost.RunSeconds(1f);
        float halfwayX = halting.transform.position.x;
        foreach (TweenEventSwitch door in doors) door.SwitchOff();
        // In 1.5 s the running door covers its last 2 units (1 s) and stops at x 4, the halting
        // one stays at 2, and the returning one is back at 0.
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(0f, idleX, 3);
        Assert.Equal(2f, halfwayX, 1);
        Assert.Equal(4f, running.transform.position.x, 2);
        Assert.Equal(halfwayX, halting.transform.position.x, 2);
        Assert.Equal(0f, returning.transform.position.x, 2);
    }

    // A door that a tween moves 4 to the right in 2 s, with the switch that plays the tween.
    static TweenEventSwitch TweenDoor(float y, bool stopOnSwitchOff, bool resetOnSwitchOff)
    {
        GameObject door = new GameObject("Door");
        door.SetActive(false);
        door.transform.position = new Vector3(0f, y, 0f);
        // Built inactive so that the tween and the switch flags are set before either wakes;
        // playAutomatically false leaves the tween waiting for the switch.
        iTweenEvent tween = door.AddComponent<iTweenEvent>();
        tween.type = iTweenEvent.TweenType.MoveTo;
        tween.path = new[] { new Vector3(4f, y, 0f) };
        tween.time = 2f;
        tween.loopType = iTween.LoopType.none;
        tween.playAutomatically = false;
        TweenEventSwitch lever = door.AddComponent<TweenEventSwitch>();
        lever.m_Manager = door.AddComponent<iTweenManager>();
        lever.m_StopITweenOnSwitchOff = stopOnSwitchOff;
        lever.m_ResetOnSwitchOff = resetOnSwitchOff;
        door.SetActive(true);
        return lever;
    }

    [Fact]
    public void ConveyorBeltSwitchReversesTheRollersTheBeltAndItsArrowOnEverySwitchOn()
    {
        EngineHost.Reset();
        Stage.Managers();
        Rotation[] rollers = new Rotation[2];
        for (int i = 0; i < rollers.Length; i++)
        {
            rollers[i] = new GameObject("Roller" + i).AddComponent<Rotation>();
            rollers[i].m_RotationSpeed = 180f;
        }
        // A belt 20 wide at x 0 whose movement axis points left.
        SlidingPlatform2 belt = PlatformBox<SlidingPlatform2>(0f, 20f, b =>
        {
            b.m_MovementAxis = new Vector2(-1f, 0f);
            b.gameObject.AddComponent<MeshRenderer>();
            b.gameObject.AddComponent<ConveyorBeltTexture>().m_Roller = rollers[0];
        });
        GameObject arrows = new GameObject("Arrows");
        // Each arrow holds one light, left or right, whose active state shows the belt's
        // direction.
        GameObject leftLight = Child(Child(arrows, "World5_Arrow"), "PointLightLeft");
        GameObject rightLight = Child(Child(arrows, "World5_Arrow1"), "PointLightRight");
        ConveyorBeltSwitch lever = new GameObject("ConveyorBeltSwitch").AddComponent<ConveyorBeltSwitch>();
        ConveyorBeltControlsSetUp setUp = new ConveyorBeltControlsSetUp();
        setUp.m_RollerControls = new[] { rollers[0].transform, rollers[1].transform };
        lever.m_RollerControlSetups = new[] { setUp };
        lever.m_DirectionLights = new[] { arrows };
        GameObject player = Rider(Vector3.zero);

        EngineHost.RunSeconds(0.5f);
        // Before any switch, the player rides the belt at about −π/2 ≈ −1.57 units a second, to
        // the left.
        float leftward = Speed(player, 1f);
        bool leftLit = leftLight.activeSelf && !rightLight.activeSelf;
        // Each switch on reverses the direction: the rollers spin at −180, the rider moves right
        // at +π/2 and the right arrow is lit; switching off changes nothing, and the next switch
        // on reverses it back.
        lever.SwitchOn();
        float rightward = Speed(player, 1f);
        bool rightLit = rightLight.activeSelf && !leftLight.activeSelf;
        float secondRoller = rollers[1].m_RotationSpeed;
        lever.SwitchOff();
        float afterOff = Speed(player, 1f);
        lever.SwitchOn();
        float leftwardAgain = Speed(player, 1f);

        Assert.True(leftLit);
        Assert.Equal(-Mathf.PI / 2f, leftward, 1);
        Assert.True(rightLit);
        Assert.Equal(-180f, secondRoller);
        Assert.Equal(Mathf.PI / 2f, rightward, 1);
        Assert.Equal(Mathf.PI / 2f, afterOff, 1);
        Assert.Equal(-Mathf.PI / 2f, leftwardAgain, 1);
        Assert.True(leftLight.activeSelf && !rightLight.activeSelf, "the left arrow is lit again");
    }

    [Fact]
    public void StepPlatformSwitchMovesItsPlatformAStepOnEverySwitchOnCarryingThePlayer()
    {
        EngineHost.Reset();
        Stage.Managers();
        StepPlatform lift = PlatformBox<StepPlatform>(0f, 2f, p =>
        {
            // Each step rises 1.5 at 3 units a second, so a step takes 0.5 s; the lift's top
            // starts at 0 and its centre at −0.25.
            p.m_StepOffset = new Vector3(0f, 1.5f, 0f);
            p.m_Speed = 3f;
        });
        StepPlatformSwitch up = new GameObject("Up").AddComponent<StepPlatformSwitch>();
        up.m_StepPlatform = lift;
        up.m_StepAmount = 1;
        StepPlatformSwitch down = new GameObject("Down").AddComponent<StepPlatformSwitch>();
        down.m_StepPlatform = lift;
        // The down switch moves the lift two steps, 3 units, back down.
        down.m_StepAmount = -2;
        GameObject player = Rider(Vector3.zero);
        EngineHost.RunSeconds(0.5f);

        up.SwitchOn();
        // 0.25 s at 3 units a second gives −0.25 + 0.75 = 0.5, still gliding.
        EngineHost.RunSeconds(0.25f);
        float gliding = lift.transform.position.y;
        EngineHost.RunSeconds(0.5f);
        // After 0.75 s in all, the 0.5 s step is done: −0.25 + 1.5 = 1.25.
        float firstStep = lift.transform.position.y;
        // Off does not move the lift; the next on adds another step, up to 2.75.
        up.SwitchOff();
        up.SwitchOn();
        EngineHost.RunSeconds(1f);
        float secondStep = lift.transform.position.y;
        // The lift's top is then at 3, so the rider's centre is at 3 plus half its height.
        float riderOnSecondStep = player.transform.position.y;
        down.SwitchOn();
        // Two steps down, 3 units at 3 a second, take 1 s, so 1.5 s leaves the lift back at −0.25
        // with the rider's feet at 0.
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(-0.25f + 0.75f, gliding, 1);
        Assert.Equal(1.25f, firstStep, 3);
        Assert.Equal(2.75f, secondStep, 3);
        Assert.Equal(3f + Stage.HalfHeight, riderOnSecondStep, 2);
        Assert.Equal(-0.25f, lift.transform.position.y, 3);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 2);
    }

    [Fact]
    public void DestroySwitchStateHandlerKillsTheEnemyThatEnteredOnceSwitchedOnThenSwitchesOff()
    {
        EngineHost.Reset();
        Stage.Managers();
        // Only an empty object carrying the player's name is made; no player is built for this
        // test.
        new GameObject(Stage.PlayerName);
        Switch trap = SwitchVolume<Switch>(0f, s => s.AddComponent<DestroySwitchStateHandler>());
        GameObject enemy = new GameObject("Enemy");
        enemy.tag = TagConstants.ENEMY;
        // The enemy starts at x 5, outside the trap's volume from −0.5 to 0.5.
        enemy.transform.position = new Vector3(5f, 1f, 0f);
        enemy.AddComponent<BoxCollider>();
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<CustomAudioSource>();
        EnemyBounceAndFall bounceAndFall = enemy.AddComponent<EnemyBounceAndFall>();
        EngineHost.Step(Frame);
        List<bool> sent = Sent(trap);

        // Switched on with nothing inside, the trap stays on, so only the on state is sent.
        trap.SwitchOn();
        EngineHost.Run(3);
        List<bool> empty = new List<bool>(sent);
        trap.SwitchOff();
        // Moved inside while the trap is off, the enemy is left alive.
        enemy.transform.position = new Vector3(0f, 1f, 0f);
        EngineHost.Run(3);
        bool aliveInside = enemy.activeSelf;
        // Switched on with the enemy inside, the trap kills it and hides it, then switches itself
        // off, ending the sent states with true, false.
        trap.SwitchOn();
        EngineHost.Run(3);

        Assert.Equal(new[] { true }, empty);
        Assert.True(aliveInside);
        Assert.True(bounceAndFall.HasBeenKilled);
        Assert.False(enemy.activeSelf);
        Assert.Equal(new[] { true, false, true, false }, sent);
    }

    [Fact]
    public void PrefabInstantiatorSpawnsAtItsIntervalUpToItsMaximumWhileThePlayerIsInsideAndPoolsThemOnLeaving()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        GameObject bat = Prefab("Bat");
        // The area spans x 6 to 14; its spawn point, 1 above the area's centre, spawns a bat every
        // 0.5 s, at most 3 at once.
        PrefabInstantiator area = Area<PrefabInstantiator>(10f, 8f, a =>
        {
            SpawnPoint spawnPoint = Child(a, "SpawnPoint").AddComponent<SpawnPoint>();
            spawnPoint.transform.localPosition = new Vector3(0f, 1f, 0f);
            spawnPoint.m_PrefabToInstantiate = bat;
            spawnPoint.m_InstancingInterval = 0.5f;
            spawnPoint.m_MaxNumberOfInstances = 3;
        });
        Transform spawnPoint = area.transform.GetChild(0);
        // The manager goes on the hit box child before the player wakes, as the hit box is what
        // enters the area's trigger.
        GameObject player = Stage.Player(Vector3.zero, p => p.transform.Find("HitBox").gameObject.AddComponent<PrefabInstantiatorManager>());
        Stage.Hold(InputConstants.RUN, true);
        Stage.Hold(InputConstants.RIGHT, true);

        // The bat count on each frame, until the player is past the area (x 6 to 14).
        List<int> counts = new List<int>();
        float enteredAt = float.NaN;
        // At the run speed of 5, the player crosses the 8-wide area in about 1.6 s, time for
        // spawns at 0, 0.5 and 1 s; the 600-frame cap ends the loop if x 15 is never reached.
        while (player.transform.position.x < 15f && counts.Count < 600)
        {
            EngineHost.Step(Frame);
            counts.Add(spawnPoint.childCount);
            if (spawnPoint.childCount > 0 && float.IsNaN(enteredAt))
            {
                // The first spawn comes when the hit box, 0.35 either side of the centre, meets
                // the area's edge at 6, with the centre near 5.65.
                enteredAt = player.transform.position.x;
            }
        }
        // One more frame after leaving hands the bats back to the pool, where all three wait
        // inactive.
        EngineHost.Step(Frame);

        Assert.InRange(enteredAt, 5.5f, 6f);
        Assert.InRange(counts.IndexOf(2) - counts.IndexOf(1), 29, 31);
        Assert.InRange(counts.IndexOf(3) - counts.IndexOf(2), 29, 31);
        Assert.Equal(3, counts.Max());
        Assert.Equal(0, spawnPoint.childCount);
        Assert.Equal(3, ObjectPool.Instance.transform.childCount);
        foreach (Transform pooled in ObjectPool.Instance.transform)
        {
            Assert.False(pooled.gameObject.activeSelf);
        }
    }

    [Fact]
    public void PrefabInstantiatorKeepsASingleSpawnKilledDeadUntilARespawnUnlessACheckpointWasReachedSince()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        // Interval 0 and a maximum of 1: a single guard, spawned as soon as the player is inside.
        PrefabInstantiator area = SpawnArea(10f, Prefab("Guard"), 0f);
        area.GetComponentInChildren<SpawnPoint>().m_MaxNumberOfInstances = 1;
        Transform spawnPoint = area.transform.GetChild(0);
        GameObject player = Stage.Player(new Vector3(10f, 0f, 0f), p => p.transform.Find("HitBox").gameObject.AddComponent<PrefabInstantiatorManager>());
        // Guarded means exactly one copy under the spawn point, and that copy active.
        Func<bool> guarded = () => spawnPoint.childCount == 1 && spawnPoint.GetChild(0).gameObject.activeSelf;

        EngineHost.Run(3);
        bool guardedAtFirst = guarded();
        // Switching the guard off is how the test kills it.
        spawnPoint.GetChild(0).gameObject.SetActive(false);
        // At x 0 the player is outside the area, from 6 to 14, and leaving hands the dead guard
        // back to the pool.
        MovePlayer(player, 0f);
        bool pooled = spawnPoint.childCount == 0;
        MovePlayer(player, 10f);
        bool guardedAfterKill = guarded();
        // A respawn brings the guard back.
        Send(GameEventType.e_PlayerRespawn);
        EngineHost.Run(3);
        bool guardedAfterRespawn = guarded();
        spawnPoint.GetChild(0).gameObject.SetActive(false);
        // A checkpoint reached before the respawn keeps the second kill in place.
        Send(GameEventType.e_CheckpointReached);
        Send(GameEventType.e_PlayerRespawn);
        EngineHost.Run(3);

        Assert.True(guardedAtFirst);
        Assert.True(pooled);
        Assert.False(guardedAfterKill);
        Assert.True(guardedAfterRespawn);
        Assert.False(guarded());
    }

    // Puts the player at x on the ground and lets the triggers see it.
    static void MovePlayer(GameObject player, float x)
    {
        player.GetComponent<NewRaycastCharacterController>().SetPosition(new Vector3(x, Stage.HalfHeight, 0f));
        EngineHost.Run(3);
    }

    [Fact]
    public void PrefabInstantiationSwitchGatesTheAreaSpawnsOneOffOrRunsTheTimersByItsFlags()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 60f, 0f);
        GameObject bat = Prefab("Bat");
        // Areas at x 10, 30 and 50, with one switch each; the player starts at x 10, inside the
        // gated area only.
        PrefabInstantiationSwitch gate = SpawnSwitch(SpawnArea(10f, bat, 0.5f), s => s.m_SwitchControlsInstantiation = true);
        PrefabInstantiationSwitch oneOff = SpawnSwitch(SpawnArea(30f, bat, 0f), s => s.m_SwitchInstantiatesNewObject = true);
        PrefabInstantiationSwitch rate = SpawnSwitch(SpawnArea(50f, bat, 0.5f), s => s.m_SwitchControlsRateOfInstantiation = true);
        PrefabInstantiationSwitch[] switches = { gate, oneOff, rate };
        Stage.Player(new Vector3(10f, 0f, 0f), p => p.transform.Find("HitBox").gameObject.AddComponent<PrefabInstantiatorManager>());

        EngineHost.RunSeconds(0.5f);
        // The gated area spawns nothing while its switch is off, even with the player inside.
        int gatedWhileInside = Bats(gate);
        foreach (Switch lever in switches) lever.SwitchOn();
        // In the 0.75 s on, the gate spawns 2 at its 0.5 s interval, the one-off switch 1 on
        // switching on, and the rate switch 1 with no player in its area.
        EngineHost.RunSeconds(0.75f);
        int[] whileOn = { Bats(gate), Bats(oneOff), Bats(rate) };
        foreach (Switch lever in switches) lever.SwitchOff();
        EngineHost.RunSeconds(1f);
        // Switching off stops all three without taking back what they spawned.
        int[] afterOff = { Bats(gate), Bats(oneOff), Bats(rate) };
        // Each further switch on of the one-off switch adds one more at once.
        oneOff.SwitchOn();
        EngineHost.Step(Frame);

        Assert.Equal(0, gatedWhileInside);
        Assert.Equal(new[] { 2, 1, 1 }, whileOn);
        Assert.Equal(new[] { 2, 1, 1 }, afterOff);
        Assert.Equal(2, Bats(oneOff));
    }

    [Fact]
    public void RandomPrefabInstantiationSwitchSpawnsAtOnceThenEveryIntervalAtItsPointsUntilSwitchedOff()
    {
        EngineHost.Reset();
        Stage.Managers();
        GameObject drop = Prefab("Drop");
        GameObject spawner = new GameObject("RandomSpawner");
        spawner.SetActive(false);
        SpawnPoint[] points = new SpawnPoint[2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Child(spawner, "SpawnPoint" + i).AddComponent<SpawnPoint>();
            points[i].transform.localPosition = new Vector3(4f * i, 5f, 0f);
            points[i].m_PrefabToInstantiate = drop;
            points[i].m_MaxNumberOfInstances = -1;
        }
        spawner.AddComponent<RandomPrefabInstantiator>().m_TimeBetweenInstances = 0.5f;
        RandomPrefabInstantiationSwitch lever = spawner.AddComponent<RandomPrefabInstantiationSwitch>();
        // The spawner is built inactive so that the points, interval and switch are in place when
        // it wakes.
        spawner.SetActive(true);
        Func<int> drops = () => points.Sum(p => p.transform.childCount);

        EngineHost.RunSeconds(0.5f);
        int beforeOn = drops();
        lever.SwitchOn();
        // Read without stepping a frame: switching on spawns one drop at once.
        int atOnce = drops();
        // 1.1 s adds drops at 0.5 and 1 s, making 3 in all.
        EngineHost.RunSeconds(1.1f);
        int whileOn = drops();
        lever.SwitchOff();
        // After switching off, a further second adds nothing.
        EngineHost.RunSeconds(1f);

        Assert.Equal(0, beforeOn);
        Assert.Equal(1, atOnce);
        Assert.Equal(3, whileOn);
        Assert.Equal(3, drops());
        foreach (SpawnPoint point in points)
        {
            foreach (Transform spawned in point.transform)
            {
                // Each drop sits at its point's position, within AssertNear's 0.1.
                PluginJobTests.AssertNear(point.transform.position, spawned.position);
            }
        }
    }

    [Fact]
    public void ObjectActivatorShowsItsChildrenOnlyWhileThePlayerIsInside()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        GameObject[] children = new GameObject[2];
        // The same area as the spawner test, x 6 to 14, with two children for the activator to
        // show and hide.
        Area<ObjectActivator>(10f, 8f, a =>
        {
            children[0] = Child(a, "Bird");
            children[1] = Child(a, "Cloud");
        });
        GameObject player = Stage.Player(Vector3.zero, p => p.transform.Find("HitBox").gameObject.AddComponent<ObjectActivatorManager>());
        Stage.Hold(InputConstants.RUN, true);
        Stage.Hold(InputConstants.RIGHT, true);
        Func<bool> shown = () => children[0].activeSelf && children[1].activeSelf;
        Func<bool> hidden = () => !children[0].activeSelf && !children[1].activeSelf;

        EngineHost.Step(Frame);
        bool hiddenAtFirst = hidden();
        EventBusTests.RunUntil(shown, 3f);
        float shownAt = player.transform.position.x;
        // The hit box leaves the area when its left edge, 0.35 behind the centre, passes 14, with
        // the centre near 14.35.
        EventBusTests.RunUntil(hidden, 3f);

        Assert.True(hiddenAtFirst);
        Assert.InRange(shownAt, 5.5f, 6f);
        Assert.InRange(player.transform.position.x, 14f, 14.7f);
    }

    [Fact]
    public void ObjectActivationOnTimeCyclesItsChildrenOneOrTwoAtATime()
    {
        EngineHost.Reset();
        // Three children shown one at a time, and four shown two at a time, each stepping every
        // 0.5 s.
        ObjectActivationOnTime single = Cycler(3, 1);
        ObjectActivationOnTime pairs = Cycler(4, 2);
        List<string> singleSteps = new List<string>(), pairSteps = new List<string>();

        for (int i = 0; i < 6; i++)
        {
            EngineHost.RunSeconds(0.5f);
            singleSteps.Add(ActiveChildren(single));
            pairSteps.Add(ActiveChildren(pairs));
        }

        Assert.Equal(new[] { "1", "2", "0", "1", "2", "0" }, singleSteps);
        // Singles go 1, 2, 0 and round again; pairs start with child 1 alone, then alternate
        // between 0 and 2 and between 1 and 3.
        Assert.Equal(new[] { "1", "02", "13", "02", "13", "02" }, pairSteps);
    }

    [Fact]
    public void LifeTimeDeactivatesItsObjectWhenItRunsOutOrLeavesThatToItsListeners()
    {
        EngineHost.Reset();
        LifeTime spark = Living("Spark");
        LifeTime listened = Living("Listened");
        int deaths = 0;
        // With a listener registered, running out calls the listener and leaves the object active.
        listened.RegisterDeathEventListener(() => deaths++);

        EngineHost.RunSeconds(0.4f);
        // 0.4 s into its 0.5 s life, the spark is dying but still active.
        bool dyingBefore = spark.Dying && spark.gameObject.activeSelf;
        EngineHost.RunSeconds(0.2f);
        bool sparkAfter = spark.gameObject.activeSelf;
        // Re-enabling starts a fresh 0.5 s life, so the spark is still active 0.4 s later.
        spark.gameObject.SetActive(true);
        EngineHost.RunSeconds(0.4f);

        Assert.True(dyingBefore);
        Assert.False(sparkAfter);
        Assert.True(spark.gameObject.activeSelf, "a new life starts on enabling");
        Assert.Equal(1, deaths);
        Assert.True(listened.gameObject.activeSelf);
        // Kill switches the object off even with a listener registered.
        listened.Kill();
        Assert.False(listened.gameObject.activeSelf);
    }

    // An object living 0.5 s.
    static LifeTime Living(string name)
    {
        GameObject living = new GameObject(name);
        living.SetActive(false);
        // m_LifeTime is set while the object is inactive, so the 0.5 s is in place when the life
        // starts on enabling.
        living.AddComponent<LifeTime>().m_LifeTime = 0.5f;
        living.SetActive(true);
        return living.GetComponent<LifeTime>();
    }

    // A cycler over the given number of children, the given number on at once, stepping every
    // 0.5 s.
    static ObjectActivationOnTime Cycler(int children, int onAtOnce)
    {
        GameObject cycler = new GameObject("Cycler");
        // Children and settings are added while the cycler is inactive, so they are all there when
        // it wakes.
        cycler.SetActive(false);
        for (int i = 0; i < children; i++)
        {
            Child(cycler, "Light" + i);
        }
        ObjectActivationOnTime result = cycler.AddComponent<ObjectActivationOnTime>();
        result.m_TimeActive = 0.5f;
        result.m_NumberOfObjectsOnAtOnce = onAtOnce;
        cycler.SetActive(true);
        return result;
    }

    // The indices of the active children, in order, as one string.
    static string ActiveChildren(Component parent)
    {
        string active = "";
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.activeSelf)
            {
                // Indices are appended as digits with no separator; children 0 and 2 active give
                // "02".
                active += i;
            }
        }
        return active;
    }

    // A prefab instantiator area 8 wide at x, its spawn point spawning the prefab at the given
    // interval, up to 5 at once.
    static PrefabInstantiator SpawnArea(float x, GameObject prefab, float interval)
    {
        return Area<PrefabInstantiator>(x, 8f, a =>
        {
            SpawnPoint spawnPoint = Child(a, "SpawnPoint").AddComponent<SpawnPoint>();
            spawnPoint.m_PrefabToInstantiate = prefab;
            spawnPoint.m_InstancingInterval = interval;
            spawnPoint.m_MaxNumberOfInstances = 5;
        });
    }

    static PrefabInstantiationSwitch SpawnSwitch(PrefabInstantiator area, Action<PrefabInstantiationSwitch> flags)
    {
        GameObject lever = new GameObject("PrefabInstantiationSwitch");
        lever.SetActive(false);
        PrefabInstantiationSwitch result = lever.AddComponent<PrefabInstantiationSwitch>();
        result.m_PrefabInstantiator = area;
        // The switch is built inactive so that its area and the flags set by the callback are in
        // place before it wakes.
        flags(result);
        lever.SetActive(true);
        return result;
    }

    // The objects spawned by the area the switch drives.
    static int Bats(PrefabInstantiationSwitch lever)
    {
        // Counts only copies under the area's spawn point; copies handed back to the pool no
        // longer count.
        return lever.m_PrefabInstantiator.GetComponentInChildren<SpawnPoint>().transform.childCount;
    }

    // A trigger area of type T, the given width and 6 high, centred at x, filled in by build
    // before it wakes.
    static T Area<T>(float x, float width, Action<GameObject> build) where T : Component
    {
        GameObject area = new GameObject(typeof(T).Name);
        area.SetActive(false);
        area.transform.position = new Vector3(x, 3f, 0f);
        BoxCollider box = area.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The 6-high box centred at y 3 runs from the ground top at 0 up to 6.
        box.size = new Vector3(width, 6f, 2f);
        T result = area.AddComponent<T>();
        build(area);
        area.SetActive(true);
        return result;
    }

    // A prefab: kept under a switched off holder, so it is in no scene until copied, and its
    // copies come out active.
    static GameObject Prefab(string name)
    {
        GameObject assets = new GameObject("Assets");
        assets.SetActive(false);
        return Child(assets, name);
    }

    // Steps the given time and returns the speed the object moved along x.
    static float Speed(GameObject target, float seconds)
    {
        float start = target.transform.position.x;
        EngineHost.RunSeconds(seconds);
        // The average speed over the span: moving from 0 to 1.57 in 1 s gives 1.57.
        return (target.transform.position.x - start) / seconds;
    }

    // A platform of type T, 0.5 high with its top at 0, of the given width at x, filled in by
    // build before it wakes.
    static T PlatformBox<T>(float x, float width, Action<T> build) where T : Platform
    {
        GameObject box = new GameObject(typeof(T).Name);
        box.SetActive(false);
        // A centre at −0.25 with a height of 0.5 puts the top at 0, where riders with feet at 0
        // stand.
        box.transform.position = new Vector3(x, -0.25f, 0f);
        box.AddComponent<BoxCollider>().size = new Vector3(width, 0.5f, 2f);
        T platform = box.AddComponent<T>();
        build(platform);
        box.SetActive(true);
        return platform;
    }

    // An enemy with the given health and a stun switch on it, standing on the ground at x.
    static StunSwitch StunnedEnemy(float x, int health, bool staysOnAfterDeath)
    {
        EnemyHealth enemy = Enemy(x);
        enemy.m_MaxHealth = health;
        enemy.gameObject.AddComponent<Switch>();
        StunSwitch stunSwitch = enemy.gameObject.AddComponent<StunSwitch>();
        stunSwitch.m_EnemyHealth = enemy;
        stunSwitch.m_StaysOnAfterDeath = staysOnAfterDeath;
        // The enemy is switched on only here, after the Switch, m_EnemyHealth and the flag are in
        // place.
        enemy.gameObject.SetActive(true);
        return stunSwitch;
    }

    // An enemy 1 wide and 1 high standing on the ground at x, as the player meets it: tagged
    // Enemy, with its health (3 hits), the collision manager that hands it the player's contacts,
    // the damage it does and a stun of 1 s for a jump on it. Built inactive.
    static EnemyHealth Enemy(float x)
    {
        GameObject enemy = new GameObject("Enemy");
        enemy.SetActive(false);
        enemy.tag = TagConstants.ENEMY;
        enemy.transform.position = new Vector3(x, 0.5f, 0f);
        // The default box collider is 1 by 1, so centred at y 0.5 it stands on a ground top at 0.
        enemy.AddComponent<BoxCollider>();
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        health.m_MaxHealth = 3;
        enemy.AddComponent<PlayerCollisionManager>();
        enemy.AddComponent<DamageToPlayerManager>();
        enemy.AddComponent<StunManager>().m_StunTime = 1f;
        return health;
    }

    // A platform switch of type T, 2 wide with its top at 0 at x, with the Switch it drives (a
    // plain one unless build adds its own), filled in by build before it wakes.
    static T PlatformSwitchBox<T>(float x, Action<T> build) where T : Platform
    {
        return PlatformBox<T>(x, 2f, platform =>
        {
            build(platform);
            // A plain Switch is added only when build has not put one there, so a box that adds
            // its own does not carry two.
            if (platform.GetComponent<Switch>() == null)
            {
                platform.gameObject.AddComponent<Switch>();
            }
        });
    }

    // The player with the PlatformManager that hands the platforms it touches their contact.
    static GameObject Rider(Vector3 feet, Action<GameObject> build = null)
    {
        // The caller's build runs after the PlatformManager is added and still before the player
        // wakes.
        return Stage.Player(feet, p => { p.AddComponent<PlatformManager>(); if (build != null) build(p); });
    }

    // The on and off states the switch sends from now on.
    static List<bool> Sent(Switch lever)
    {
        List<bool> sent = new List<bool>();
        EventManager.Instance.RegisterListener(GameEventType.e_SwitchInteraction, data =>
        {
            // Every Sent list listens to the same event type, so each keeps only the events from
            // its own switch.
            if (((SwitchEventData)data).m_Switch == lever)
            {
                sent.Add(((SwitchEventData)data).m_SwitchedOn);
            }
        });
        return sent;
    }

    // A switch of type T on a trigger box 1 wide and 4 high at x, on the hero trigger layer, built
    // inactive and filled in by build before it wakes.
    static T SwitchVolume<T>(float x, Action<GameObject> build) where T : Switch
    {
        GameObject volume = new GameObject(typeof(T).Name);
        volume.SetActive(false);
        volume.layer = LayerMask.NameToLayer(LayerConstants.HERO_TRIGGER);
        // At y 2, the 4-high box runs from the ground top at 0 up to 4.
        volume.transform.position = new Vector3(x, 2f, 0f);
        BoxCollider box = volume.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 4f, 2f);
        T result = volume.AddComponent<T>();
        build(volume);
        volume.SetActive(true);
        return result;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    // A sound clip a second long.
    static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz in one channel make one second.
        return AudioClip.Create(name, 44100, 1, 44100, false, false);
    }

    // The level tells everything listening of the event.
    static void Send(GameEventType type)
    {
        GameEvent gameEvent = new GameEvent();
        gameEvent.m_Type = type;
        // The event carries a plain GameEventData with no fields set.
        gameEvent.m_Data = new GameEventData();
        EventManager.Instance.SendEvent(gameEvent);
    }
}
