using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The component player's abilities, each in a stage built here: climbing ladders and ropes, wall
/// slides, wall jumps and ledges, crouching and slides, pushing crates, balloon flight and gravity
/// fields. Tuning the player prefab would hold is set on the player's movements as the inspector
/// would; abilities GameData gates are unlocked through GameData.
/// </summary>
public class AbilityTests
{
    const float Frame = 1f / 60f;

    // Steps the given time and adds each state the player takes on to the list, once per run of
    // frames in it.
    static void Play(GameObject player, float seconds, List<CharacterState> states)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++)
        {
            EngineHost.Step(Frame);
            CharacterState now = Stage.States(player).State;
            if (now != CharacterState.NONE && (states.Count == 0 || states[states.Count - 1] != now))
            {
                states.Add(now);
            }
        }
    }

    // Presses the action for one frame, then lets go of it.
    static void Press(string action, GameObject player, List<CharacterState> states)
    {
        Stage.Hold(action, true);
        Play(player, Frame, states);
        Stage.Hold(action, false);
    }

    // The expected states come in this order among the states taken on, others possibly between.
    static void InOrder(List<CharacterState> states, params CharacterState[] expected)
    {
        int next = 0;
        foreach (CharacterState state in states)
        {
            if (next < expected.Length && state == expected[next])
            {
                next++;
            }
        }
        Assert.True(next == expected.Length, "expected " + string.Join(", ", expected) + " in " + string.Join(", ", states));
    }

    // A stage with the level's managers and ground from -10 to 10 at height 0, every ability
    // locked in GameData.
    static void Level()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-10f, 10f, 0f);
    }

    static void Unlock(GameObject player, GameData.Ability ability)
    {
        GameData.Instance.UnlockAbility(ability, player.GetComponent<NewRaycastCharacterController>());
    }

    // ---------------------------------------------------------------------------------------
    // Climbing

    // A ladder of thin steps on the climbable layer, every half unit up to top, under its
    // LadderControl; the top step is a TopStepPlatform.
    static void Ladder(float x, float top)
    {
        GameObject root = new GameObject("Ladder");
        root.SetActive(false);
        root.transform.position = new Vector3(x, 0f, 0f);
        root.AddComponent<LadderControl>();
        for (float y = 0.5f; y <= top + 0.001f; y += 0.5f)
        {
            GameObject step = new GameObject("Step");
            step.layer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
            step.transform.parent = root.transform;
            step.transform.position = new Vector3(x, y - 0.05f, 0f);
            step.AddComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 2f);
            if (y >= top - 0.001f)
            {
                step.AddComponent<TopStepPlatform>();
            }
            else
            {
                step.AddComponent<LadderCollider>();
            }
        }
        root.SetActive(true);
    }

    // A rope of half-unit sections on the climbable layer hanging from its RopeControl at top
    // down to bottom.
    static RopeControl Rope(float x, float top, float bottom)
    {
        GameObject root = new GameObject("Rope");
        root.SetActive(false);
        root.transform.position = new Vector3(x, top, 0f);
        RopeControl control = root.AddComponent<RopeControl>();
        for (float y = top; y > bottom + 0.001f; y -= 0.5f)
        {
            GameObject section = new GameObject("Section");
            section.layer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
            section.transform.parent = root.transform;
            section.transform.position = new Vector3(x, y - 0.25f, 0f);
            section.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.5f, 2f);
            section.AddComponent<RopeCollider>();
        }
        root.SetActive(true);
        return control;
    }

    // The player with the PlatformManager the prefab carries, which hands the climbables it
    // touches on to them; climbing over the ladder's top lifts it onto the top step.
    static GameObject Climber(float x)
    {
        return Stage.Player(new Vector3(x, 0f, 0f), p =>
        {
            p.AddComponent<PlatformManager>();
            p.GetComponent<ClimbMovement>().m_ClimbDetails.m_ClimbOffset = new Vector3(0f, 1.8f, 0f);
        });
    }

    [Fact]
    public void UpClimbsALadderToItsTopStepAndJumpLetsGoOfIt()
    {
        Level();
        Ladder(2f, 4f);
        GameObject player = Climber(2f);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.UP, true);
        Play(player, 3f, states);
        Stage.Hold(InputConstants.UP, false);
        float topY = player.transform.position.y;
        Stage.Hold(InputConstants.DOWN, true);
        Play(player, 1.9f, states);
        Stage.Hold(InputConstants.DOWN, false);
        Play(player, 0.5f, states);
        float heldY = player.transform.position.y;
        Press(InputConstants.JUMP, player, states);
        Play(player, 2f, states);

        Assert.Equal(4f + Stage.HalfHeight, topY, 2);
        Assert.InRange(heldY, 1.5f, 2.5f);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        InOrder(states, CharacterState.CLIMBING, CharacterState.CLIMB_TOP_OF_LADDER_UP, CharacterState.IDLE,
            CharacterState.CLIMB_TOP_OF_LADDER_DOWN, CharacterState.CLIMBING, CharacterState.HOLDING, CharacterState.FALLING, CharacterState.IDLE);
    }

    // Climbing is locked until the ability is unlocked.
    [Fact]
    public void UpAtALadderClimbsOnlyOnceClimbingIsUnlocked()
    {
        Level();
        Ladder(2f, 4f);
        GameObject player = Climber(2f);
        List<CharacterState> locked = new List<CharacterState>();
        List<CharacterState> unlocked = new List<CharacterState>();
        Play(player, 0.2f, locked);
        GameData.Instance.ResetCharacter(player.GetComponent<NewRaycastCharacterController>());

        Stage.Hold(InputConstants.UP, true);
        Play(player, 1f, locked);
        float lockedY = player.transform.position.y;
        Unlock(player, GameData.Ability.e_Climb);
        Play(player, 1f, unlocked);

        Assert.DoesNotContain(CharacterState.CLIMBING, locked);
        Assert.Equal(Stage.HalfHeight, lockedY, 3);
        Assert.Contains(CharacterState.CLIMBING, unlocked);
        Assert.True(player.transform.position.y > 1f, "climbed");
    }

    [Fact]
    public void JumpingUpToARopeHangsFromItAndSidewaysInputSwingsIt()
    {
        Level();
        RopeControl rope = Rope(2f, 7f, 1f);
        GameObject player = Climber(2f);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.UP, true);
        Press(InputConstants.JUMP, player, states);
        Play(player, 1f, states);
        Stage.Hold(InputConstants.UP, false);
        Play(player, 0.2f, states);
        float hangY = player.transform.position.y;
        Play(player, 0.5f, states);
        float stillY = player.transform.position.y;
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 1f, states);

        Assert.True(hangY > 3f, "climbed up the rope");
        Assert.Equal(hangY, stillY, 3);
        Assert.InRange(rope.transform.eulerAngles.z, 10f, 60f);
        Assert.True(player.transform.position.x > 2.3f, "swung right with the rope");
        Assert.Equal(rope.transform.up.x, player.transform.up.x, 3);
        InOrder(states, CharacterState.JUMPING, CharacterState.ROPE_CLIMBING, CharacterState.ROPE_HANGING);
        Assert.Equal(CharacterState.ROPE_HANGING, states[states.Count - 1]);
    }

    // Up on the top step does not climb (only Down climbs down from it); once let go of, a
    // ladder is not grabbed again until the player has been off it.
    [Fact]
    public void TheTopStepTakesOnlyDownAndALadderLetGoOfWaitsTillThePlayerHasLeftIt()
    {
        Level();
        Ladder(2f, 2f);
        Stage.Ground(2.5f, 6f, 2f);
        GameObject player = Climber(2f);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.UP, true);
        Play(player, 0.3f, states);
        Stage.Hold(InputConstants.UP, false);
        Press(InputConstants.JUMP, player, states);
        Play(player, 1f, states);
        Stage.Hold(InputConstants.UP, true);
        Play(player, 0.5f, states);
        float regrabY = player.transform.position.y;
        Stage.Hold(InputConstants.UP, false);
        Stage.Hold(InputConstants.LEFT, true);
        Play(player, 1f, states);
        Stage.Hold(InputConstants.LEFT, false);
        float leftX = player.transform.position.x;
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 1.1f, states);
        Stage.Hold(InputConstants.RIGHT, false);
        Play(player, 0.5f, states);
        float backX = player.transform.position.x;
        states.Clear();
        Stage.Hold(InputConstants.UP, true);
        Play(player, 3f, states);
        float onTopY = player.transform.position.y;
        Play(player, 1f, states);

        Assert.Equal(Stage.HalfHeight, regrabY, 3);
        Assert.True(leftX < 1.5f - 0.3f, "walked off the ladder");
        Assert.InRange(backX, 1.6f, 2.4f);
        Assert.Equal(2f + Stage.HalfHeight, onTopY, 2);
        Assert.Equal(onTopY, player.transform.position.y, 3);
        Assert.DoesNotContain(CharacterState.CLIMB_TOP_OF_LADDER_DOWN, states);
        InOrder(states, CharacterState.CLIMBING, CharacterState.CLIMB_TOP_OF_LADDER_UP, CharacterState.IDLE);
        Assert.Equal(CharacterState.IDLE, states[states.Count - 1]);
    }

    // ---------------------------------------------------------------------------------------
    // Walls and ledges

    // A wall from left to right, from the ground up to top.
    static GameObject Wall(float left, float right, float top)
    {
        return Stage.Ground(left, right, top, top);
    }

    // The player with wall sliding on, as the prefab has it, sliding down at most 2 units a
    // second, and the ledge tuning the prefab holds: an edge is grabbed 0.8 to 1 unit above the
    // player's centre, hung from 0.4 off the wall, and climbed in half a second.
    static GameObject WallPlayer(float x)
    {
        return Stage.Player(new Vector3(x, 0f, 0f), p =>
        {
            WallMovement.WallDetails wall = p.GetComponent<WallMovement>().m_WallDetails;
            wall.m_CanWallSlide = true;
            wall.m_TerminalVelocity = -2f;
            LedgeManager.LedgeDetails ledge = p.GetComponent<LedgeManager>().m_LedgeDetails;
            ledge.m_EdgeDetectionOffset = new Vector2(0f, 0.6f);
            ledge.m_AutoGrab = true;
            ledge.m_AutoGrabDistance = 0.1f;
            ledge.m_HangOffset = new Vector3(0.4f, -0.9f, 0f);
            ledge.m_TransitionTime = 0.2f;
            ledge.m_ClimbTime = 0.5f;
            ledge.m_ClimbTestTime = 0.25f;
            ledge.m_ClimbOffset = new Vector3(0.8f, 1.75f, 0f);
        });
    }

    [Fact]
    public void JumpingAgainstAWallSlidesDownItAndJumpJumpsAwayFromIt()
    {
        Level();
        Wall(3f, 4f, 8f);
        GameObject player = WallPlayer(2f);
        Unlock(player, GameData.Ability.e_WallJump);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.RIGHT, true);
        Press(InputConstants.JUMP, player, states);
        Play(player, 0.6f, states);
        float slideStartY = player.transform.position.y;
        Play(player, 0.5f, states);
        float slideSpeed = player.GetComponent<NewRaycastCharacterController>().ActualVelocity.y;
        float wallX = player.transform.position.x;
        Press(InputConstants.JUMP, player, states);
        Play(player, 0.3f, states);

        Assert.Equal(3f - Stage.SideReach, wallX, 2);
        Assert.True(player.transform.position.y < slideStartY + 1f, "slid down");
        Assert.InRange(slideSpeed, -2.2f, -0.5f);
        Assert.True(player.transform.position.x < wallX - 0.8f, "jumped away from the wall");
        InOrder(states, CharacterState.JUMPING, CharacterState.WALL_SLIDING, CharacterState.JUMPING);
    }

    [Fact]
    public void ReachingALedgeHangsFromItAndUpClimbsOntoIt()
    {
        Level();
        Wall(3f, 6f, 3.5f);
        GameObject player = WallPlayer(2.6f);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.RIGHT, true);
        Press(InputConstants.JUMP, player, states);
        Play(player, 0.5f, states);
        Stage.Hold(InputConstants.RIGHT, false);
        Play(player, 0.5f, states);
        Vector3 hang = player.transform.position;
        Stage.Hold(InputConstants.UP, true);
        Play(player, 1f, states);

        Assert.Equal(3f - 0.4f, hang.x, 2);
        Assert.Equal(3.5f - 0.9f, hang.y, 2);
        Assert.True(player.transform.position.x > 3f, "stands on the ledge");
        Assert.Equal(3.5f + Stage.HalfHeight, player.transform.position.y, 2);
        InOrder(states, CharacterState.JUMPING, CharacterState.LEDGE_HANGING, CharacterState.LEDGE_CLIMBING,
            CharacterState.LEDGE_CLIMB_FINISHED, CharacterState.IDLE);
    }

    // A wall whose SlideHangEnabler forbids it is neither slid down nor hung from; without the
    // wall jump unlocked, Jump on a wall does not jump off it.
    [Fact]
    public void ASlideHangEnablerForbidsSlidingAndHangingAndALockedWallJumpKeepsSliding()
    {
        Level();
        SlideHangEnabler tall = Wall(3f, 4f, 8f).AddComponent<SlideHangEnabler>();
        tall.wallSlideEnabled = false;
        SlideHangEnabler low = Wall(-6f, -3f, 3.5f).AddComponent<SlideHangEnabler>();
        low.ledgeHangEnabled = false;
        low.wallSlideEnabled = false;
        GameObject player = WallPlayer(2f);
        List<CharacterState> forbidden = new List<CharacterState>();
        List<CharacterState> locked = new List<CharacterState>();
        Play(player, 0.2f, forbidden);

        Stage.Hold(InputConstants.RIGHT, true);
        Press(InputConstants.JUMP, player, forbidden);
        Play(player, 1.5f, forbidden);
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.LEFT, true);
        Play(player, 2.5f, forbidden);
        float besideLowWallX = player.transform.position.x;
        Press(InputConstants.JUMP, player, forbidden);
        Play(player, 1.5f, forbidden);
        tall.wallSlideEnabled = true;
        Stage.Hold(InputConstants.LEFT, false);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 2.5f, locked);
        Press(InputConstants.JUMP, player, locked);
        Play(player, 0.6f, locked);
        Press(InputConstants.JUMP, player, locked);
        Play(player, 0.3f, locked);

        Assert.Equal(-3f + Stage.SideReach, besideLowWallX, 2);
        Assert.DoesNotContain(CharacterState.WALL_SLIDING, forbidden);
        Assert.DoesNotContain(CharacterState.LEDGE_HANGING, forbidden);
        Assert.Equal(CharacterState.IDLE, forbidden[forbidden.Count - 1]);
        Assert.Equal(3f - Stage.SideReach, player.transform.position.x, 2);
        Assert.Equal(CharacterState.WALL_SLIDING, locked[locked.Count - 1]);
    }

    // ---------------------------------------------------------------------------------------
    // Crouch and slides

    [Fact]
    public void DownCrouchesInPlaceAndDownWhileRunningSlidesIntoACrouch()
    {
        Level();
        GameObject player = Stage.Player(new Vector3(-8f, 0f, 0f));
        NewRaycastCharacterController controller = player.GetComponent<NewRaycastCharacterController>();
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.DOWN, true);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 1f, states);
        float crouchedX = player.transform.position.x;
        float crouchedHead = controller.m_HeadColliders[0].distance;
        Stage.Hold(InputConstants.DOWN, false);
        Stage.Hold(InputConstants.RUN, true);
        Play(player, 1.5f, states);
        float runX = player.transform.position.x;
        Stage.Hold(InputConstants.DOWN, true);
        Play(player, 0.5f, states);
        float slideX = player.transform.position.x;
        Play(player, 2f, states);

        Assert.Equal(-8f, crouchedX, 3);
        Assert.Equal(Stage.HalfHeight / 2f, crouchedHead, 3);
        Assert.True(slideX - runX > 1.5f, "slid on");
        Assert.True(Mathf.Abs(controller.ActualVelocity.x) < 1.75f, "slowed to a crouch");
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        InOrder(states, CharacterState.CROUCHING, CharacterState.WALKING, CharacterState.RUNNING,
            CharacterState.CROUCH_SLIDING, CharacterState.CROUCHING);
    }

    // A 30 degree slope down to the right from (-10, 5.8) to (10, -5.8), over ground at -8.
    static void Slope()
    {
        GameObject slope = Stage.Ground(-10f, 10f, 0f);
        slope.transform.rotation = Quaternion.Euler(0f, 0f, -30f);
        Stage.Ground(-30f, 30f, -8f);
    }

    // The player standing on the slope, turning to the ground under it at the prefab's 360
    // degrees a second.
    static GameObject SlopePlayer()
    {
        return Stage.Player(new Vector3(-2f, 1.3f, 0f), p => p.GetComponent<NewRaycastCharacterController>().m_Slope.m_RotationSpeed = 360f);
    }

    [Fact]
    public void DownOnASlopeSlidesDownIt()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Slope();
        GameObject player = SlopePlayer();
        Unlock(player, GameData.Ability.e_SlopeSlide);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 1f, states);
        Vector3 standing = player.transform.position;

        Stage.Hold(InputConstants.DOWN, true);
        Play(player, 1.5f, states);

        Assert.True(player.transform.position.x > standing.x + 3f, "slid down the slope");
        Assert.True(player.transform.position.y < standing.y - 1.5f, "slid down the slope");
        Assert.True(player.GetComponent<NewRaycastCharacterController>().ActualVelocity.x > 4f, "gathers speed");
        Assert.Equal(CharacterState.SLOPE_SLIDING, states[states.Count - 1]);
    }

    // Without the slope slide unlocked, Down on a slope only crouches where the player stands.
    [Fact]
    public void WithoutTheSlopeSlideDownOnASlopeOnlyCrouches()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Slope();
        GameObject player = SlopePlayer();
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 1f, states);
        Vector3 standing = player.transform.position;

        Stage.Hold(InputConstants.DOWN, true);
        Play(player, 1.5f, states);

        Assert.Equal(standing.x, player.transform.position.x, 1);
        Assert.Equal(CharacterState.CROUCHING, states[states.Count - 1]);
        Assert.DoesNotContain(CharacterState.SLOPE_SLIDING, states);
    }

    // ---------------------------------------------------------------------------------------
    // Pushing


    // A crate of side 1 standing on the ground at x, tagged Draggable, moved by its own
    // controller at the velocity its Draggable is given; build adds components before it wakes.
    static Draggable Crate(float x, Action<GameObject> build = null)
    {
        GameObject crate = new GameObject("Crate");
        crate.SetActive(false);
        crate.tag = TagConstants.DRAGGABLE;
        crate.transform.position = new Vector3(x, 0.5f, 0f);
        crate.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
        NewRaycastCharacterController controller = crate.AddComponent<NewRaycastCharacterController>();
        controller.m_FeetColliders = Stage.Rays(RC_Direction.DOWN, 0.5f, -0.4f, 0f, 0.4f);
        controller.m_HeadColliders = Stage.Rays(RC_Direction.UP, 0.5f, -0.4f, 0f, 0.4f);
        RaycastCollider[] right = Stage.Rays(RC_Direction.RIGHT, 0.5f, -0.4f, 0f, 0.4f);
        RaycastCollider[] left = Stage.Rays(RC_Direction.LEFT, 0.5f, -0.4f, 0f, 0.4f);
        controller.m_SideColliders = new[] { right[0], right[1], right[2], left[0], left[1], left[2] };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
        crate.AddComponent<CollisionManager>();
        crate.AddComponent<AudioSource>();
        crate.AddComponent<CustomAudioSource>();
        Draggable draggable = crate.AddComponent<Draggable>();
        if (build != null)
        {
            build(crate);
        }
        crate.SetActive(true);
        return draggable;
    }

    [Fact]
    public void PushingACrateOntoItsSwitchTurnsItOnAndPullingItBackTurnsItOff()
    {
        Level();
        Draggable crate = Crate(2f, c =>
        {
            c.AddComponent<Switch>();
            c.AddComponent<DraggableSwitch>().m_TriggeringOffset = 2f;
        });
        GameObject player = Stage.Player(Vector3.zero);
        Unlock(player, GameData.Ability.e_PushPull);
        List<bool> switched = new List<bool>();
        EventManager.Instance.RegisterListener(GameEventType.e_SwitchInteraction, data => switched.Add(((SwitchEventData)data).m_SwitchedOn));
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.RUN, true);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 3f, states);
        float pushedX = crate.transform.position.x;
        bool onAfterPush = switched[switched.Count - 1];
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.LEFT, true);
        Play(player, 1f, states);
        float pullingX = crate.transform.position.x;
        Play(player, 1f, states);

        Assert.Equal(4f, pushedX, 2);
        Assert.True(onAfterPush, "switched on at its place");
        Assert.InRange(pullingX, 2.2f, 3.5f);
        Assert.Equal(2f, crate.transform.position.x, 1);
        Assert.Equal(new[] { false, true, false }, switched);
        Assert.Equal(0.5f, crate.transform.position.y, 3);
        InOrder(states, CharacterState.RUNNING, CharacterState.PUSHING, CharacterState.PULLING);
    }

    // Without the push and pull button held, or without the ability unlocked, walking into a
    // crate stops against it and leaves it where it is.
    [Fact]
    public void ACrateIsOnlyPushedWithPushAndPullHeldOnceUnlocked()
    {
        Level();
        Draggable crate = Crate(2f);
        GameObject player = Stage.Player(Vector3.zero);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 1.5f, states);
        float walkedX = player.transform.position.x;
        Stage.Hold(InputConstants.RUN, true);
        Play(player, 1.5f, states);
        float lockedX = crate.transform.position.x;
        Unlock(player, GameData.Ability.e_PushPull);
        Stage.Hold(InputConstants.RUN, false);
        Play(player, 1.5f, states);
        float unlockedWalkX = crate.transform.position.x;

        Assert.Equal(2f - 0.5f - Stage.SideReach, walkedX, 2);
        Assert.Equal(2f, lockedX, 3);
        Assert.Equal(2f, unlockedWalkX, 3);
        Assert.DoesNotContain(CharacterState.PUSHING, states);
    }

    // ---------------------------------------------------------------------------------------
    // Balloon

    // The balloon the player's model holds at path under the player, where GameData looks it
    // up, 1.5 above the player's centre.
    static Balloon BalloonAt(GameObject player, string path)
    {
        Transform parent = player.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.parent = parent;
                child.localPosition = Vector3.zero;
            }
            parent = child;
        }
        parent.localPosition = Vector3.up * 1.5f;
        parent.gameObject.AddComponent<MeshRenderer>();
        parent.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
        parent.gameObject.AddComponent<AudioSource>();
        Balloon balloon = parent.gameObject.AddComponent<Balloon>();
        balloon.m_GrowthSpeed = 5f;
        return balloon;
    }

    // The player holding its balloons, with the PlayerAbilityManager the prefab carries, which
    // unlocks the balloon, and balloon flight on as the prefab has it: up to 3 units a second
    // under input, gliding down at 1 without; the balloon blows up in under a second and then
    // lasts lifeTime seconds.
    static GameObject BalloonPlayer(float lifeTime)
    {
        return Stage.Player(Vector3.zero, p =>
        {
            BalloonAt(p, "Model/Clown/Clown1:Balloon").m_LifeTime = lifeTime;
            BalloonAt(p, "Model/Invincible/RobotClown:Balloon").m_LifeTime = lifeTime;
            p.AddComponent<PlayerAbilityManager>();
            FlyingMovement.FlyingDetails flying = p.GetComponent<FlyingMovement>().m_Flying;
            flying.m_AllowFlying = true;
            flying.m_FlyingSpeed = 3f;
            flying.m_FlyingSpeedInputAcceleration = 5f;
            flying.m_GlidingSpeed = 1f;
            flying.m_FlyingGravityModifier = 0.1f;
            flying.m_BalloonBounceSpeed = 2f;
            flying.m_BalloonBounceAcceleration = 5f;
            flying.m_MaxSpeedForIdle = 0.1f;
            flying.m_BallonMinimumTime = 0.3f;
        });
    }

    [Fact]
    public void HoldingJumpOpensTheBalloonToFloatAndFlyUntilItIsPutAway()
    {
        Level();
        GameObject player = BalloonPlayer(10f);
        Balloon balloon = player.transform.Find("Model/Clown/Clown1:Balloon").GetComponent<Balloon>();
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);
        bool closedAtStart = balloon.IsEnabled;

        Stage.Hold(InputConstants.JUMP, true);
        Play(player, 1.5f, states);
        float floatY = player.transform.position.y;
        bool open = balloon.IsEnabled;
        Stage.States(player).IsInvincible = true;
        Stage.Hold(InputConstants.UP, true);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 1.5f, states);
        Vector3 flown = player.transform.position;
        Stage.States(player).IsInvincible = false;
        Stage.Hold(InputConstants.UP, false);
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.JUMP, false);
        Play(player, 3f, states);

        Assert.True(GameData.Instance.IsAbilityUnlocked(GameData.Ability.e_Balloon));
        Assert.False(closedAtStart);
        Assert.True(open, "the balloon opened");
        Assert.InRange(floatY, 2.5f, 3.5f);
        Assert.True(flown.y > floatY + 2f, "flew up");
        Assert.True(flown.x > 2f, "flew right");
        Assert.False(balloon.IsEnabled);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        InOrder(states, CharacterState.JUMPING, CharacterState.FLYING_BALLOON, CharacterState.FALLING, CharacterState.IDLE);
    }

    // Until the balloon is unlocked there is none to open: holding Jump is a plain jump.
    [Fact]
    public void HoldingJumpBeforeTheBalloonIsUnlockedIsAPlainJump()
    {
        Level();
        GameObject player = BalloonPlayer(10f);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);
        GameData.Instance.ResetUnlockedAbilities();
        GameData.Instance.ResetCharacter(player.GetComponent<NewRaycastCharacterController>());
        Unlock(player, GameData.Ability.e_Jump);

        Stage.Hold(InputConstants.JUMP, true);
        Play(player, 3f, states);

        Assert.Equal(new[] { CharacterState.IDLE, CharacterState.JUMPING, CharacterState.AIRBORNE, CharacterState.FALLING, CharacterState.IDLE }, states);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
    }

    // At the end of its life the balloon pops and the player falls; the balloon then opens
    // neither again in that fall nor on the next jump while it cools down.
    [Fact]
    public void TheBalloonPopsAtTheEndOfItsLifeAndCoolsDownBeforeOpeningAgain()
    {
        Level();
        GameObject player = BalloonPlayer(1f);
        Balloon balloon = player.transform.Find("Model/Clown/Clown1:Balloon").GetComponent<Balloon>();
        List<CharacterState> flight = new List<CharacterState>();
        List<CharacterState> again = new List<CharacterState>();
        Play(player, 0.2f, flight);

        Stage.Hold(InputConstants.JUMP, true);
        Play(player, 4f, flight);
        bool openAfterLife = balloon.IsEnabled;
        Stage.Hold(InputConstants.JUMP, false);
        Play(player, 0.2f, again);
        Stage.Hold(InputConstants.JUMP, true);
        Play(player, 2f, again);

        Assert.False(openAfterLife);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        InOrder(flight, CharacterState.FLYING_BALLOON, CharacterState.FALLING, CharacterState.IDLE);
        Assert.Single(flight.FindAll(s => s == CharacterState.FLYING_BALLOON));
        Assert.DoesNotContain(CharacterState.FLYING_BALLOON, again);
        Assert.Contains(CharacterState.JUMPING, again);
    }

    // ---------------------------------------------------------------------------------------
    // Gravity fields

    // A gravity field over the box from left to right, bottom to top, pulling along down, on
    // the GravityField layer the player's hit box meets.
    static void Field(float left, float right, float bottom, float top, Vector3 down, bool invertsControls)
    {
        GameObject field = new GameObject("GravityField");
        field.SetActive(false);
        field.layer = LayerMask.NameToLayer(LayerConstants.GRAVITY_FIELD);
        field.transform.position = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, 0f);
        field.transform.rotation = Quaternion.FromToRotation(Vector3.down, down);
        BoxCollider box = field.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(right - left, top - bottom, 2f);
        field.AddComponent<GravityField>().m_InvertsControls = invertsControls;
        field.SetActive(true);
    }

    // A ceiling from -10 to 10 at height 7 over a field pulling up from 2 to 7 between x 2 and 6,
    // and the player under it, turning to its ground at the prefab's 360 degrees a second.
    static GameObject CeilingField(bool invertsControls)
    {
        Level();
        Stage.Ground(-10f, 10f, 8f);
        Field(2f, 6f, 2f, 7f, Vector3.up, invertsControls);
        return Stage.Player(new Vector3(4f, 0f, 0f), p => p.GetComponent<NewRaycastCharacterController>().m_Slope.m_RotationSpeed = 360f);
    }

    [Fact]
    public void InAGravityFieldThePlayerFallsAlongItWithControlsInvertedAndLeavingItRestoresGravity()
    {
        GameObject player = CeilingField(true);
        NewRaycastCharacterController controller = player.GetComponent<NewRaycastCharacterController>();
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Press(InputConstants.JUMP, player, states);
        Play(player, 1.5f, states);
        Vector3 onCeiling = player.transform.position;
        Vector3 upOnCeiling = player.transform.up;
        Vector3 fieldGravity = controller.GravityDirection;
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 0.8f, states);
        float walkedX = player.transform.position.x;
        Play(player, 0.8f, states);
        Stage.Hold(InputConstants.RIGHT, false);
        Play(player, 2.5f, states);

        Assert.Equal(7f - Stage.HalfHeight, onCeiling.y, 2);
        Assert.Equal(-1f, upOnCeiling.y, 2);
        Assert.Equal(1f, fieldGravity.y, 3);
        Assert.True(walkedX > onCeiling.x + 0.5f, "Right walks right on the screen");
        Assert.Equal(-1f, controller.GravityDirection.y, 3);
        Assert.Equal(1f, player.transform.up.y, 2);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
        Assert.False(player.GetComponent<RaycastCharacterInput>().m_IsInverted);
        InOrder(states, CharacterState.JUMPING, CharacterState.FALLING, CharacterState.IDLE, CharacterState.WALKING,
            CharacterState.FALLING, CharacterState.IDLE);
    }

    // A field that does not invert the controls leaves them as they are upside down: Right walks
    // the player's own way, to the left on the screen.
    [Fact]
    public void AFieldThatDoesNotInvertControlsLeavesThemToThePlayersOwnSides()
    {
        GameObject player = CeilingField(false);
        List<CharacterState> states = new List<CharacterState>();
        Play(player, 0.2f, states);

        Press(InputConstants.JUMP, player, states);
        Play(player, 1.5f, states);
        Vector3 onCeiling = player.transform.position;
        Stage.Hold(InputConstants.RIGHT, true);
        Play(player, 0.8f, states);

        Assert.Equal(-1f, player.transform.up.y, 2);
        Assert.False(player.GetComponent<RaycastCharacterInput>().m_IsInverted);
        Assert.True(player.transform.position.x < onCeiling.x - 0.5f, "Right walks left on the screen");
        Assert.Equal(onCeiling.y, player.transform.position.y, 2);
    }
}
