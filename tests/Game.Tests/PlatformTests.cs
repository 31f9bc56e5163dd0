/*
 * Checks that the platform types move, carry, launch, break and vanish as expected when characters
 * stand on them, touch them or wait beside them. Each test resets the engine, builds platforms
 * with Box, sets their fields while they are still inactive and then activates them. Riders come
 * from Rider, which adds a PlatformManager to a Stage player. The tests then step the engine by
 * frames or seconds and assert on positions, states, colliders and renderers. Builders at the end
 * of the file set up fans, teleporters, bricks, rams, puzzle walls and falling platforms, each
 * described by its numbers.
 */
using System;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// One step of a 60 frames a second clock.
    /// </summary>
    const float Frame = 1f / 60f;

    [Fact]
    public void PlayerRidesABackAndForthPlatformAndATweenLift()
    {
        EngineHost.Reset();
        Stage.Managers();
        // At 2 a second between -3 and 3, starting at 0. After 1 s the rider is at 2. By 3 s the
        // shuttle has spent 1.5 s reaching 3 and 1.5 s coming back, so shuttle and rider are at 0
        // again.
        BackAndForthPlatform shuttle = Box<BackAndForthPlatform>("Shuttle", 0f, 0f, 4f);
        shuttle.leftBound = -3f;
        shuttle.rightBound = 3f;
        shuttle.speed = 2f;
        // Resetting when inactive changes nothing while the platform is active.
        shuttle.m_ResetOnInactive = true;
        shuttle.gameObject.SetActive(true);
        // The lift's box rises by 3, from -0.25 to 2.75, so its top goes from 0 to 3. Its rider
        // ends at 3 + Stage.HalfHeight with x unchanged.
        PluginJobTests.BuildTweenPlatform("Lift", new Vector3(20f, -0.25f, 0f), new[] { new Vector3(20f, 2.75f, 0f) }, iTween.LoopType.none);
        GameObject shuttleRider = Rider(Vector3.zero);
        GameObject liftRider = Rider(new Vector3(20f, 0f, 0f));

        EngineHost.RunSeconds(1f);
        float outward = shuttleRider.transform.position.x;
        EngineHost.RunSeconds(2f);

        Assert.Equal(2f, outward, 1);
        Assert.Equal(0f, shuttleRider.transform.position.x, 1);
        Assert.Equal(0f, shuttle.transform.position.x, 1);
        Assert.Equal(Stage.HalfHeight, shuttleRider.transform.position.y, 3);
        Assert.Equal(3f + Stage.HalfHeight, liftRider.transform.position.y, 2);
        Assert.Equal(20f, liftRider.transform.position.x, 3);
    }

    [Fact]
    public void FallingPlatformShakesThenFallsOnlyOnceStoodOnAndABreakablePlatformBreaksItsWall()
    {
        EngineHost.Reset();
        Stage.Managers();
        FallingPlatform falling = Falling<FallingPlatform>("Falling", 0f, 0f);
        // Its top is at 1.5, over the ground that ends at 11. It is only touched from the side by
        // the walker, so its centre must stay at 1.5 - 0.25 = 1.25.
        FallingPlatform bumped = Falling<FallingPlatform>("Bumped", 12f, 1.5f);
        GameObject wall = null, fragments = null;
        BreakablePlatform breakable = Falling<BreakablePlatform>("Breakable", 20f, 0f, b =>
        {
            wall = Child(b, "Wall");
            fragments = Child(b, "Fragments");
            Child(fragments, "Piece");
            BreakableWall breakableWall = b.AddComponent<BreakableWall>();
            breakableWall.m_Wall = wall;
            breakableWall.m_Fragments = fragments;
            // Once broken, the platform must stay active about 2 s in and be inactive by about
            // 2.55 s.
            b.AddComponent<LifeTime>().m_LifeTime = 1f;
        });
        Stage.Ground(8f, 11f, 0f);
        GameObject rider = Rider(Vector3.zero);
        // Its side rays reach the bumped platform's side.
        GameObject walker = Rider(new Vector3(10.7f, 0f, 0f));
        GameObject breaker = Rider(new Vector3(20f, 0f, 0f));

        // 0.45 s is inside the 0.5 s steady time, so the centre is still at -0.25.
        EngineHost.RunSeconds(0.45f);
        float steadyY = falling.transform.position.y;
        float highest = steadyY, lowest = steadyY;
        // 30 frames are 0.5 s, spanning the shaking time, during which the height must swing both
        // above and below its steady value.
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Step(Frame);
            highest = Mathf.Max(highest, falling.transform.position.y);
            lowest = Mathf.Min(lowest, falling.transform.position.y);
        }
        // By 1.95 s the platform has fallen at 2 a second for about a second, to below -1.5. Its
        // rider sits on its top: y + 0.25 + Stage.HalfHeight.
        EngineHost.RunSeconds(1f);

        Assert.Equal(-0.25f, steadyY, 3);
        Assert.True(highest > steadyY + 0.1f && lowest < steadyY - 0.05f, "shakes between " + lowest + " and " + highest);
        Assert.True(falling.transform.position.y < -1.5f, "falls");
        Assert.Equal(falling.transform.position.y + 0.25f + Stage.HalfHeight, rider.transform.position.y, 1);
        Assert.True(bumped.HasInteractedThisUpdate(walker.GetComponent<NewRaycastCharacterController>()), "the walker touches the bumped platform");
        Assert.Equal(1.25f, bumped.transform.position.y, 3);
        Assert.True(fragments.activeSelf && !wall.activeSelf, "the wall broke into its fragments");
        Assert.False(breakable.collider.enabled);
        Assert.True(breaker.transform.position.y < -3f, "fell through the broken platform");
        Assert.True(breakable.gameObject.activeSelf);
        // 0.6 s more, to about 2.55 s, lets the LifeTime of 1 s run out.
        EngineHost.RunSeconds(0.6f);
        Assert.False(breakable.gameObject.activeSelf);
    }

    [Fact]
    public void BouncingPlatformAutoLaunchesThePlayerOnItsOwnOrOnlyWithAJumpPress()
    {
        EngineHost.Reset();
        Stage.Managers();
        BouncingPlatformAuto automatic = Box<BouncingPlatformAuto>("Automatic", 0f, 0f, 2f);
        automatic.m_Automatic = true;
        automatic.gameObject.SetActive(true);
        BouncingPlatformAuto manual = Box<BouncingPlatformAuto>("Manual", 10f, 0f, 2f);
        manual.gameObject.SetActive(true);
        GameObject launched = Rider(Vector3.zero);
        GameObject stander = Rider(new Vector3(10f, 0f, 0f));
        AirMovement standerAir = stander.GetComponent<AirMovement>();

        float launchedPeak = 0f, standerPeak = 0f;
        // 90 frames, 1.5 s: the automatic platform must launch its rider above 4 without input.
        // The manual one must keep its rider between 1.5 and 2.
        for (int i = 0; i < 90; i++)
        {
            EngineHost.Step(Frame);
            launchedPeak = Mathf.Max(launchedPeak, launched.transform.position.y);
            standerPeak = Mathf.Max(standerPeak, stander.transform.position.y);
        }
        // Read while standing on the manual platform, where the asserts expect the normal jump to
        // be off.
        bool jumpEnabledOnPlatform = standerAir.Jump.m_JumpEnabled;
        Stage.Hold(InputConstants.JUMP, true);
        // A one frame press is enough: the launch that follows must pass 4 within 0.7 s.
        EngineHost.Step(Frame);
        Stage.Hold(InputConstants.JUMP, false);
        float pressedPeak = Peak(stander, 0.7f);

        Assert.True(launchedPeak > 4f, "launched to " + launchedPeak);
        Assert.InRange(standerPeak, 1.5f, 2f);
        Assert.False(jumpEnabledOnPlatform);
        Assert.True(pressedPeak > 4f, "launched by the press to " + pressedPeak);
        Assert.True(standerAir.Jump.m_JumpEnabled, "the jump is given back in the air");
    }

    [Fact]
    public void ConveyorCarriesThePlayerAtItsRollersRimSpeedOrItsOwnSpeedWithoutABelt()
    {
        EngineHost.Reset();
        Stage.Managers();
        Rotation roller = new GameObject("Roller").AddComponent<Rotation>();
        roller.m_RotationSpeed = 180f;
        SlidingPlatform2 belt = Box<SlidingPlatform2>("Belt", 0f, 0f, 20f);
        // The asserts expect the belt rider to move at the roller's rim speed, not at this axis
        // length of 2.
        belt.m_MovementAxis = new Vector2(2f, 0f);
        belt.gameObject.AddComponent<MeshRenderer>();
        ConveyorBeltTexture texture = belt.gameObject.AddComponent<ConveyorBeltTexture>();
        texture.m_Roller = roller;
        texture.m_RollerRadius = 0.5f;
        texture.m_TextureLength = 2f;
        belt.gameObject.SetActive(true);
        SlidingPlatform2 plain = Box<SlidingPlatform2>("Plain", 0f, -10f, 20f);
        plain.m_MovementAxis = new Vector2(1f, 0f);
        // Without a ConveyorBeltTexture this speed sets the motion: 2 a second to the left along
        // the axis.
        plain.m_SpeedWithNoConveyorBelt = -2f;
        plain.gameObject.SetActive(true);
        GameObject beltRider = Rider(Vector3.zero);
        GameObject plainRider = Rider(new Vector3(0f, -10f, 0f));
        // Half a second lets the riders land, so the measured second starts with them on the
        // belts.
        EngineHost.RunSeconds(0.5f);
        float beltStart = beltRider.transform.position.x, plainStart = plainRider.transform.position.x;
        float offsetStart = belt.renderer.material.mainTextureOffset.x;
        EngineHost.RunSeconds(1f);

        // 180 degrees a second on a radius of 0.5 gives a rim speed of pi / 2.
        Assert.Equal(Mathf.PI / 2f, beltRider.transform.position.x - beltStart, 1);
        Assert.Equal(-2f, plainRider.transform.position.x - plainStart, 1);
        // The texture offset moves π/2 a second over a texture length of 2: π/4 a second.
        Assert.Equal(Mathf.PI / 4f, belt.renderer.material.mainTextureOffset.x - offsetStart, 2);
        // 180 degrees a second for 1.5 s is 270 degrees.
        Assert.Equal(270f, roller.transform.eulerAngles.z, 0);
        Assert.Equal(Stage.HalfHeight, beltRider.transform.position.y, 3);
    }

    [Fact]
    public void SlipperyPlatformMakesThePlayerSlideAndGivesTheGripBackOnLeaving()
    {
        EngineHost.Reset();
        Stage.Managers();
        SlipperyPlatform2 ice = Box<SlipperyPlatform2>("Ice", -2f, 0f, 6f);
        ice.drag = 0.2f;
        ice.acceleration = 5f;
        ice.gameObject.SetActive(true);
        Stage.Ground(1f, 30f, 0f);
        // The walker's ground, far below and away from the ice, to compare sliding with normal
        // stopping.
        Stage.Ground(-30f, -5f, -20f);
        GameObject skater = Rider(new Vector3(-4f, 0f, 0f));
        GameObject walker = Rider(new Vector3(-25f, -20f, 0f));
        GroundMovement movement = skater.GetComponent<GroundMovement>();

        // Stage.Hold is one input for all players, so the walker is pushed right as well.
        Stage.Hold(InputConstants.RIGHT, true);
        EngineHost.RunSeconds(1f);
        Stage.Hold(InputConstants.RIGHT, false);
        // Read while on the ice: the platform's own drag and acceleration replace the player's.
        float iceDrag = movement.m_Movement.m_Drag, iceAcceleration = movement.m_Movement.m_Acceleration;
        EngineHost.RunSeconds(1f);
        float skaterSpeed = skater.GetComponent<NewRaycastCharacterController>().ActualVelocity.x;
        float walkerSpeed = walker.GetComponent<NewRaycastCharacterController>().ActualVelocity.x;
        EngineHost.RunSeconds(2f);

        Assert.Equal(0.2f, iceDrag);
        Assert.Equal(5f, iceAcceleration);
        Assert.True(skaterSpeed > 1.5f && walkerSpeed < 0.3f, "a second after letting go the skater still slides at " + skaterSpeed + ", the walker at " + walkerSpeed);
        Assert.True(skater.transform.position.x > 1f, "slid onto the ground");
        // 2.5 and 15 are the values the asserts expect once the skater is back on plain ground.
        Assert.Equal(2.5f, movement.m_Movement.m_Drag);
        Assert.Equal(15f, movement.m_Movement.m_Acceleration);
        Assert.False(Stage.States(skater).OnSlipperyPlatform);
        Assert.True(skater.GetComponent<NewRaycastCharacterController>().ActualVelocity.x < 0.3f, "stopped on the ground");
    }

    [Fact]
    public void DisappearingPlatformFadesLetsThePlayerFallThroughAndComesBackButHoldsStillWhileInactive()
    {
        EngineHost.Reset();
        Stage.Managers();
        DisappearingPlatform vanishing = Disappearing(0f, true);
        DisappearingPlatform held = Disappearing(10f, false);
        Stage.Ground(-5f, 5f, -3f);

        GameObject faller = Rider(Vector3.zero);
        GameObject stander = Rider(new Vector3(10f, 0f, 0f));

        // 0.9 s is still inside the first 1 s solid time. By 2.0 s the platform is in its vanished
        // time, and by 3.0 s it is back.
        EngineHost.RunSeconds(0.9f);
        bool solidAtFirst = vanishing.collider.enabled && vanishing.renderer.material.color.a == 1f;
        EngineHost.RunSeconds(1.1f);
        float vanishedAlpha = vanishing.renderer.material.color.a;
        bool vanishedSolid = vanishing.collider.enabled;
        EngineHost.RunSeconds(1f);

        Assert.True(solidAtFirst);
        Assert.True(vanishedAlpha < 0.1f && !vanishedSolid, "vanished");
        // The faller dropped through to the ground whose top is at -3.
        Assert.Equal(-3f + Stage.HalfHeight, faller.transform.position.y, 3);
        Assert.True(vanishing.renderer.material.color.a > 0.9f && vanishing.collider.enabled, "came back");
        Assert.True(held.collider.enabled && held.renderer.material.color.a == 1f, "the inactive one holds still");
        Assert.Equal(Stage.HalfHeight, stander.transform.position.y, 3);
        // Activating the held platform starts its cycle, and within 0.8 s it has vanished and
        // dropped its rider.
        held.IsActive = true;
        EngineHost.RunSeconds(0.8f);
        Assert.False(held.collider.enabled);
        Assert.True(stander.transform.position.y < 0f, "once activated it vanishes");
        held.IsActive = false;
        EngineHost.RunSeconds(4f);
        Assert.Equal(1f, held.renderer.material.color.a);
        // After being deactivated it returns to full alpha and to render queue 2000, Unity's
        // geometry queue, rather than staying in a transparent one.
        Assert.Equal(2000, held.renderer.material.renderQueue);
    }

    // A disappearing platform 2 wide with its top at 0, solid for 1 s and gone for 1 s.
    static DisappearingPlatform Disappearing(float x, bool active)
    {
        DisappearingPlatform platform = Box<DisappearingPlatform>("Disappearing", x, 0f, 2f);
        platform.gameObject.AddComponent<MeshRenderer>();
        platform.m_SolidTime = 1f;
        platform.m_VanishedTime = 1f;
        // Built with Unity's legacy transparent diffuse shader, found by name at run time.
        platform.m_TransparentMaterial = new Material(Shader.Find("Transparent/Diffuse"));
        platform.m_IsActive = active;
        platform.gameObject.SetActive(true);
        return platform;
    }

    [Fact]
    public void ExpandingPlatformSlidesOutHoldsAndSlidesBackWhenItsButtonActivatesIt()
    {
        EngineHost.Reset();
        Stage.Managers();
        ExpandingAndRetractingPlatform bridge = Box<ExpandingAndRetractingPlatform>("Bridge", 5f, 0f, 2f);
        bridge.m_MoveLength = 3f;
        bridge.m_ExpansionTime = 0.5f;
        bridge.m_ExpandedTime = 1f;
        bridge.m_RetractionTime = 0.5f;
        SwitchPlatform button = Box<SwitchPlatform>("Button", 0f, 0f, 2f);
        // A button pressed from above at 10 a second. Stood on, it lists the bridge among its
        // triggered platforms, and the bridge names it as its activator.
        button.m_CollisionDirection = RC_Direction.DOWN;
        button.m_Speed = 10f;
        button.gameObject.AddComponent<PlatformSwitch>().m_TriggeredPlatforms = new Platform[] { bridge };
        bridge.m_Activator = button;
        bridge.gameObject.SetActive(true);
        button.gameObject.SetActive(true);
        // Ground at -0.5, left of the button, where the player lands after walking off.
        Stage.Ground(-10f, -1f, -0.5f);
        GameObject player = Rider(Vector3.zero);

        // At 0.1 s the bridge has barely moved. By 0.7 s it has slid its full 3, from 5 to 8,
        // within its 0.5 s expansion.
        EngineHost.RunSeconds(0.1f);
        float bridgeAtPress = bridge.transform.position.x;
        EngineHost.RunSeconds(0.6f);
        float bridgeOut = bridge.transform.position.x;
        Stage.Hold(InputConstants.LEFT, true);
        EngineHost.RunSeconds(0.8f);
        Stage.Hold(InputConstants.LEFT, false);
        // The button's box is 0.5 high, centred at -0.25, so -0.75 means pressed down a full 0.5.
        float buttonAfterLeaving = button.transform.position.y;
        float bridgeAfterLeaving = bridge.transform.position.x;
        // At 2.5 s the bridge has held for 1 s and retracted over 0.5 s, back to 5 and no longer
        // active, and the button has risen.
        EngineHost.RunSeconds(1f);

        Assert.Equal(5f, bridgeAtPress, 1);
        Assert.Equal(8f, bridgeOut, 3);
        Assert.True(player.transform.position.x < -1.5f, "the player left the button");
        Assert.Equal(-0.75f, buttonAfterLeaving, 2);
        Assert.Equal(8f, bridgeAfterLeaving, 3);
        Assert.Equal(5f, bridge.transform.position.x, 3);
        Assert.False(bridge.IsActive);
        Assert.True(button.transform.position.y > -0.3f, "the button rose again");
    }

    [Fact]
    public void FanBlowsThePlayerUpAndAnIntervalFanOnlyAfterItsFirstInterval()
    {
        EngineHost.Reset();
        Stage.Managers();
        BuildFan(0f, false);
        Fan interval = BuildFan(10f, true);
        GameObject lifted = Rider(Vector3.zero);
        GameObject waiting = Rider(new Vector3(10f, 0f, 0f));

        // At 0.5 s the interval fan is still in its first 1 s interval and must not lift its
        // rider. By 1.5 s it blows.
        EngineHost.RunSeconds(0.5f);
        float liftedY = lifted.transform.position.y, waitingY = waiting.transform.position.y;
        bool blowingAtFirst = interval.IsBlowing;
        EngineHost.RunSeconds(1f);

        Assert.True(liftedY > 3f, "blown up to " + liftedY);
        Assert.False(blowingAtFirst);
        Assert.Equal(Stage.HalfHeight, waitingY, 3);
        Assert.True(interval.IsBlowing);
        Assert.True(waiting.transform.position.y > 3f, "blown up once the interval fan starts");
    }

    // A fan 2 wide with its top at 0, blowing up through a trigger 8 high above it: 20 at its top,
    // 1 less for each unit of height.
    static Fan BuildFan(float x, bool hasIntervals)
    {
        Fan fan = Box<Fan>("Fan", x, 0f, 2f);
        fan.m_FanStrength = 20f;
        fan.m_FanStrengthRampDown = 1f;
        fan.m_FanStrengthVariationAmplitude = 0f;
        fan.m_HasIntervals = hasIntervals;
        fan.m_IntervalTime = 1f;
        GameObject trigger = Child(fan.gameObject, "FanTrigger");
        // Put on Unity's built-in Ignore Raycast layer.
        trigger.layer = LayerMask.NameToLayer("Ignore Raycast");
        // The fan's centre is 0.25 below its top at 0. Centring the trigger 4.25 above it puts it
        // at 4, spanning 0 to 8.
        trigger.transform.localPosition = new Vector3(0f, 4.25f, 0f);
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 8f, 2f);
        trigger.AddComponent<FanTrigger>();
        fan.gameObject.SetActive(true);
        return fan;
    }

    [Fact]
    public void PushingPlatformsShoveThePlayer()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        BackPushingPlatform ram = BuildRam(0.5f);
        // 2 wide and 2 high with its top at 2. The rider dropped at 10.5 lands right of centre and
        // is expected to be knocked past 12.
        FastPushingPlatform bumper = Box<FastPushingPlatform>("Bumper", 10f, 2f, 2f, 2f);
        bumper.gameObject.SetActive(true);
        GameObject rammed = Rider(Vector3.zero);
        // Dropped on the bumper, right of its centre.
        GameObject bumped = Rider(new Vector3(10.5f, 3f, 0f));

        // 0.5 s matches the ram's delay, so the rammed rider must still be at 0.
        EngineHost.RunSeconds(0.5f);
        float rammedBeforeCharge = rammed.transform.position.x;
        float widest = 1f, peak = 0f;
        // 60 frames, 1 s, recording the bumper's widest scale and the bumped rider's peak.
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Step(Frame);
            widest = Mathf.Max(widest, bumper.transform.localScale.x);
            peak = Mathf.Max(peak, bumped.transform.position.y);
        }
        EngineHost.RunSeconds(0.5f);

        Assert.Equal(0f, rammedBeforeCharge, 3);
        Assert.True(rammed.transform.position.x > 2f, "shoved to " + rammed.transform.position.x);
        Assert.Equal(CharacterState.PUSHED_AWAY, Stage.States(rammed).State);
        Assert.True(ram.transform.position.x <= -2f, "the ram went back");
        // The bumper must knock its rider above 8 and away past x 12.
        Assert.True(peak > 8f && bumped.transform.position.x > 12f, "knocked up and away to " + peak + ", " + bumped.transform.position.x);
        Assert.True(widest > 1.3f, "the bumper pulses");
        // After pulsing the bumper is back to unit scale.
        PluginJobTests.AssertNear(Vector3.one, bumper.transform.localScale);
    }

    [Fact]
    public void TeleporterSendsThePlayerToItsTargetAtOnceOrAfterItsAnimationAndOnlyIfAllowedTo()
    {
        EngineHost.Reset();
        Stage.Managers();
        // Ground from 25 to 55 with its top at 0, holding all the targets at x + 30.
        Stage.Ground(25f, 55f, 0f);
        BuildTeleporter(0f, false, 0f);
        Teleporter instant = BuildTeleporter(10f, true, 0f);
        Teleporter animated = BuildTeleporter(20f, true, 0.5f);
        GameObject stayer = Rider(Vector3.zero);
        GameObject instantTraveller = Rider(new Vector3(10f, 0f, 0f));
        GameObject animatedTraveller = Rider(new Vector3(20f, 0f, 0f));

        // Three frames: the animated teleporter has taken its traveller but not yet delivered it.
        EngineHost.Run(3);
        Vector3 parked = animatedTraveller.transform.position;
        EngineHost.RunSeconds(0.6f);

        PluginJobTests.AssertNear(new Vector3(0f, Stage.HalfHeight, 0f), stayer.transform.position);
        PluginJobTests.AssertNear(instant.m_Target.position, instantTraveller.transform.position);
        // While its 0.5 s animation plays, the traveller is expected far off to the right.
        Assert.True(parked.x > 1000000f, "parked out of sight while the animation plays");
        PluginJobTests.AssertNear(animated.m_Target.position, animatedTraveller.transform.position);
    }

    // A teleporter 2 wide with its top at 0 sending to the ground at x + 30, with an animation of
    // the given length if it is above 0.
    static Teleporter BuildTeleporter(float x, bool canTeleportPlayer, float animationLength)
    {
        Teleporter teleporter = Box<Teleporter>("Teleporter", x, 0f, 2f);
        teleporter.m_CanTeleportPlayer = canTeleportPlayer;
        GameObject target = new GameObject("Target");
        // At Stage.HalfHeight, the centre of a player standing on the ground at 0.
        target.transform.position = new Vector3(x + 30f, Stage.HalfHeight, 0f);
        teleporter.m_Target = target.transform;
        if (animationLength > 0f)
        {
            Animation animation = teleporter.gameObject.AddComponent<Animation>();
            AnimationClip clip = new AnimationClip();
            clip.name = "Teleport";
            clip.length = animationLength;
            animation.clip = clip;
            teleporter.m_Animation = animation;
        }
        teleporter.gameObject.SetActive(true);
        return teleporter;
    }

    [Fact]
    public void BrickBreaksWhenStoodOnButHoldsWhenHitFromBelow()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-5f, 5f, 0f);
        // Its box spans 2.2 to 2.7, over the jumper on the ground at 0.
        Brick hit = BuildBrick(0f, 2.7f);
        Brick stoodOn = BuildBrick(10f, 0f);
        GameObject jumper = Rider(Vector3.zero);
        GameObject stander = Rider(new Vector3(10f, 0f, 0f));
        EngineHost.RunSeconds(0.5f);

        // 0.1 s without input and then 1.5 s holding jump, keeping the highest point of both.
        float peak = Peak(jumper, 0.1f);
        Stage.Hold(InputConstants.JUMP, true);
        peak = Mathf.Max(peak, Peak(jumper, 1.5f));

        // The head stops under the brick's bottom at 2.2, so the centre stays below 2.2 -
        // Stage.HalfHeight, with 0.05 to spare.
        Assert.True(peak < 2.2f - Stage.HalfHeight + 0.05f, "stopped by the brick at " + peak);
        Assert.True(hit.myCollider.enabled && hit.myRenderer.enabled);
        Assert.False(hit.particles.isPlaying);
        Assert.False(stoodOn.myCollider.enabled || stoodOn.myRenderer.enabled);
        Assert.True(stoodOn.particles.isPlaying);
        // No ground reaches x 10, so once the brick breaks the stander falls.
        Assert.True(stander.transform.position.y < -1f, "fell through to " + stander.transform.position.y);
    }

    // A brick 1 wide and 0.5 high with its top at top, with the particles it plays on breaking.
    static Brick BuildBrick(float x, float top)
    {
        Brick brick = Box<Brick>("Brick", x, top, 1f);
        // Box added a BoxCollider, so the cast holds.
        brick.myCollider = (BoxCollider)brick.collider;
        brick.myRenderer = brick.gameObject.AddComponent<MeshRenderer>();
        brick.particles = Child(brick.gameObject, "Particles").AddComponent<ParticleSystem>();
        brick.particles.playOnAwake = false;
        brick.gameObject.SetActive(true);
        return brick;
    }

    [Fact]
    public void PuzzleWallBreaksWhenAnEnemyIsPushedIntoItButNotWhenThePlayerTouchesIt()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        BuildRam(0.2f);
        GameObject spawn = new GameObject("PuzzleSpawn");
        PuzzleWall wall = BuildPuzzleWall(3f);
        wall.m_PuzzleSpawn = spawn;
        wall.m_PuzzleStopper = true;
        wall.gameObject.SetActive(true);
        PuzzleWall touched = BuildPuzzleWall(11f);
        touched.gameObject.SetActive(true);
        // A player tagged Enemy with 2 hit points, pushed right by the ram after its 0.2 s delay.
        GameObject enemy = Rider(Vector3.zero, e => { e.tag = TagConstants.ENEMY; e.AddComponent<EnemyHealth>().m_MaxHealth = 2; });
        // Its side rays reach the touched wall.
        GameObject player = Rider(new Vector3(10.1f, 0f, 0f));
        bool damaged = false;
        // Set when the wall damages the enemy pushed into it.
        enemy.GetComponent<EnemyHealth>().RegisterEnemyDamagedEvent(() => damaged = true);

        EngineHost.RunSeconds(1f);

        // The wall spans 2.5 to 3.5, and the enemy must have been pushed past 2 to reach it.
        Assert.True(enemy.transform.position.x > 2f, "the enemy was pushed up to the wall");
        Assert.False(wall.gameObject.activeSelf);
        Assert.True(wall.m_WallFragments.activeInHierarchy);
        Assert.False(spawn.activeSelf);
        Assert.True(damaged);
        // The player touches the touched wall on its right side, yet that wall stays up with its
        // fragments hidden.
        Assert.Same(touched, player.GetComponent<CollisionManager>().RightPlatform);
        Assert.True(touched.gameObject.activeSelf);
        Assert.False(touched.m_WallFragments.activeSelf);
    }

    // A puzzle wall 1 wide and 3 high standing on the ground at x, built inactive, with its
    // fragments hidden.
    static PuzzleWall BuildPuzzleWall(float x)
    {
        PuzzleWall wall = Box<PuzzleWall>("PuzzleWall", x, 3f, 1f, 3f);
        wall.m_WallFragments = Child(wall.gameObject, "Fragments");
        // Hidden, so seeing them active shows the wall broke.
        wall.m_WallFragments.SetActive(false);
        return wall;
    }

    // A ram 2 wide and 2 high on the ground at x -2 that charges 3 to the right at 10 a second
    // after the delay, with the trigger it keeps pushed characters in.
    static BackPushingPlatform BuildRam(float delay)
    {
        // Its box spans x -3 to -1 and y 0 to 2. Charging 3 right at 10 a second moves it to 0 to
        // 2 within 0.3 s.
        BackPushingPlatform ram = Box<BackPushingPlatform>("Ram", -2f, 2f, 2f, 2f);
        ram.directionAxis = Axis.RIGHT;
        ram.speed = 10f;
        ram.length = 3f;
        ram.m_Delay = delay;
        BoxCollider reach = ram.gameObject.AddComponent<BoxCollider>();
        reach.isTrigger = true;
        // 0.2 wider than the ram, reaching 0.1 past each side, so a character pressed against the
        // ram is inside it.
        reach.size = new Vector3(2.2f, 2f, 2f);
        ram.gameObject.SetActive(true);
        return ram;
    }

    // Steps the given time and returns the highest the object got.
    static float Peak(GameObject target, float seconds)
    {
        float peak = target.transform.position.y;
        // Rounding makes 0.1 s exactly 6 frames and 0.7 s exactly 42, whatever float error the
        // division leaves.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++)
        {
            EngineHost.Step(Frame);
            peak = Mathf.Max(peak, target.transform.position.y);
        }
        return peak;
    }

    // A falling platform 2 wide with its top at top, steady for 0.5 s and shaking for 0.5 s once
    // stood on, then falling at 2 a second.
    static T Falling<T>(string name, float x, float top, Action<GameObject> build = null) where T : FallingPlatform
    {
        T platform = Box<T>(name, x, top, 2f);
        platform.stableTime = 0.5f;
        platform.shakingTime = 0.5f;
        platform.fallingSpeed = 2f;
        if (build != null)
        {
            // Runs while the platform is still inactive, before it wakes.
            build(platform.gameObject);
        }
        platform.gameObject.SetActive(true);
        return platform;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // A zero local position puts the child at the parent's own position.
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    // A platform box of the given width, its top at top, built inactive so fields can be set.
    static T Box<T>(string name, float x, float top, float width, float height = 0.5f) where T : Component
    {
        GameObject box = new GameObject(name);
        box.SetActive(false);
        // The centre sits half the height below the top: top 0 with the default height of 0.5
        // gives y -0.25, the steady height the falling test checks.
        box.transform.position = new Vector3(x, top - height * 0.5f, 0f);
        box.AddComponent<BoxCollider>().size = new Vector3(width, height, 2f);
        return box.AddComponent<T>();
    }

    // The player with the PlatformManager that hands the platforms it touches their contact.
    static GameObject Rider(Vector3 feet, Action<GameObject> build = null)
    {
        // build runs inside Stage.Player's own callback, after the PlatformManager is added.
        return Stage.Player(feet, p => { p.AddComponent<PlatformManager>(); if (build != null) build(p); });
    }
}
