/*
 * Drives the game's two player controllers, its ray casts and its input bindings through simulated
 * frames of 1/60 s and checks what comes out. Each test resets the engine host, builds its scene
 * with Stage, and runs time through Play. Play steps frame by frame, can press an action on the
 * first frame, tracks the highest y reached and records the run of CharacterStates. JumpPeak
 * builds repeated jump presses on Play and requires the player to land back where it started.
 * Tests hold keys with Stage.Hold before a Play call and release them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Durations become frame counts by rounding: 0.3 s is 18 frames and 1.5 s is 90.
    /// </summary>
    const float Frame = 1f / 60f;

    // Steps the given time, adds each state the character takes on to the list (once per run of
    // frames in it) and returns the highest the character got. The action, if any, is pressed for
    // the first frame.
    static float Play(float seconds, Transform character, Func<CharacterState> state, List<CharacterState> states, string press = null)
    {
        float peak = character.position.y;
        // Rounding absorbs float error, so 0.5 / Frame, which can come out just under 30, still
        // gives 30 frames.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++)
        {
            if (press != null)
            {
                // The key is held on frame 0 and let go on every later frame, so each call gives
                // exactly one press however long it runs.
                Stage.Hold(press, i == 0);
            }
            EngineHost.Step(Frame);
            peak = Mathf.Max(peak, character.position.y);
            CharacterState now = state();
            // NONE is skipped and repeats of the last entry are dropped, so the list holds
            // transitions; a state that comes back after another, such as IDLE after SLIDING, is
            // added again.
            if (now != CharacterState.NONE && (states.Count == 0 || states[states.Count - 1] != now))
            {
                states.Add(now);
            }
        }
        return peak;
    }

    // Presses Jump the given number of times, 0.3 s apart, lets the player land and returns the
    // highest its feet got above where they started.
    static float JumpPeak(GameObject player, int presses, List<CharacterState> states)
    {
        float start = player.transform.position.y;
        float peak = start;
        for (int i = 0; i < presses; i++)
        {
            // Each 0.3 s call presses once, so with two presses the second comes 18 frames after
            // the first while the player is still in the air.
            peak = Mathf.Max(peak, Play(0.3f, player.transform, () => Stage.States(player).State, states, InputConstants.JUMP));
        }
        // Two unpressed seconds let the player land; the check below then keeps every JumpPeak
        // call starting from the same ground, so the heights can be compared.
        peak = Mathf.Max(peak, Play(2f, player.transform, () => Stage.States(player).State, states));
        Assert.Equal(start, player.transform.position.y, 3);
        return peak - start;
    }

    [Fact]
    public void ComponentPlayerWalksRunsJumpsAndLandsAgain()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        GameObject player = Stage.Player(Vector3.zero);
        NewRaycastCharacterController controller = player.GetComponent<NewRaycastCharacterController>();
        Func<CharacterState> state = () => Stage.States(player).State;
        List<CharacterState> states = new List<CharacterState>();

        // Half a second of settling makes IDLE the first recorded state.
        Play(0.5f, player.transform, state, states);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(1.5f, player.transform, state, states);
        float walkSpeed = controller.ActualVelocity.x;
        Stage.Hold(InputConstants.RUN, true);
        Play(1.5f, player.transform, state, states);
        float runSpeed = controller.ActualVelocity.x;
        Stage.Hold(InputConstants.RUN, false);
        Stage.Hold(InputConstants.RIGHT, false);
        // Letting go of both keys for 2 s lets the slide run out, so SLIDING and then IDLE are
        // recorded before the jump.
        Play(2f, player.transform, state, states);
        float groundY = player.transform.position.y;
        float peak = Play(2f, player.transform, state, states, InputConstants.JUMP);

        Assert.InRange(walkSpeed, 2f, 3f);
        Assert.InRange(runSpeed, 4.5f, 5f);
        // The transform is the player's centre, so on ground with its top at 0 it sits HalfHeight
        // (0.8) up.
        Assert.Equal(Stage.HalfHeight, groundY, 3);
        Assert.True(peak > groundY + 1f, "the jump rises");
        Assert.Equal(groundY, player.transform.position.y, 3);
        Assert.Equal(new[] { CharacterState.IDLE, CharacterState.WALKING, CharacterState.RUNNING, CharacterState.SLIDING,
            CharacterState.IDLE, CharacterState.JUMPING, CharacterState.AIRBORNE, CharacterState.FALLING, CharacterState.IDLE }, states);
    }

    [Fact]
    public void SecondJumpInTheAirDoubleJumpsOnceTheAbilityIsUnlockedInGameData()
    {
        EngineHost.Reset();
        // Clears unlocks that GameData.Instance may hold from an earlier test, so double jump
        // starts locked.
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        GameObject player = Stage.Player(Vector3.zero);
        // Ten frames let the player settle before the first measured jump.
        EngineHost.Run(10, Frame);
        List<CharacterState> lockedStates = new List<CharacterState>();
        List<CharacterState> unlockedStates = new List<CharacterState>();

        float single = JumpPeak(player, 1, lockedStates);
        // With the ability locked, a second press in the air must change nothing, so this must
        // equal the single jump.
        float locked = JumpPeak(player, 2, lockedStates);
        GameData.Instance.UnlockAbility(GameData.Ability.e_DoubleJump, player.GetComponent<NewRaycastCharacterController>());
        float doubled = JumpPeak(player, 2, unlockedStates);
        // Three presses reaching only the two-press height shows a single extra jump in the air.
        float tripled = JumpPeak(player, 3, unlockedStates);

        Assert.Equal(single, locked, 3);
        Assert.DoesNotContain(CharacterState.DOUBLE_JUMPING, lockedStates);
        Assert.True(doubled > single + 1f, "the second press jumps again");
        Assert.Contains(CharacterState.DOUBLE_JUMPING, unlockedStates);
        Assert.Equal(doubled, tripled, 3);
    }

    [Fact]
    public void AllInOneControllerWithSimpleInputWalksJumpsAndLands()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        GameObject player = Stage.OldPlayer(Vector3.zero);
        RaycastCharacterController controller = player.GetComponent<RaycastCharacterController>();
        Func<CharacterState> state = () => controller.State;
        List<CharacterState> states = new List<CharacterState>();

        Play(0.5f, player.transform, state, states);
        Stage.Hold(InputConstants.RIGHT, true);
        Play(1.5f, player.transform, state, states);
        float walked = player.transform.position.x;
        Stage.Hold(InputConstants.RIGHT, false);
        Play(2f, player.transform, state, states);
        float groundY = player.transform.position.y;
        float peak = Play(2f, player.transform, state, states, InputConstants.JUMP);

        Assert.True(walked > 2f, "walked right");
        Assert.Equal(Stage.HalfHeight, groundY, 3);
        Assert.True(peak > groundY + 1f, "the jump rises");
        Assert.Equal(groundY, player.transform.position.y, 3);
        // No run key is held here, so unlike the component player there is no RUNNING entry.
        Assert.Equal(new[] { CharacterState.IDLE, CharacterState.WALKING, CharacterState.SLIDING, CharacterState.IDLE,
            CharacterState.JUMPING, CharacterState.AIRBORNE, CharacterState.FALLING, CharacterState.IDLE }, states);
    }

    // Ledge tuning as the prefab's; the hang offset is taken facing right: 0.4 off the wall, 0.9 below the top.
    [Fact]
    public void AllInOnePlayerLeapsOffALedgeWhenJumpIsPressedHoldingAwayFromTheWall()
    {
        EngineHost.Reset();
        GameData.Instance.ResetUnlockedAbilities();
        Stage.Managers();
        Stage.Ground(-20f, 40f, 0f);
        // A block from x 3 to 6, 3.5 thick with its top at 3.5, so it stands on the floor as a
        // wall.
        Stage.Ground(3f, 6f, 3.5f, 3.5f);
        // The centre at x 2.6 plus the side reach of 0.4 puts the player's right side at the
        // wall's face, x 3.
        GameObject player = Stage.OldPlayer(new Vector3(2.6f, 0f, 0f));
        RaycastCharacterController controller = player.GetComponent<RaycastCharacterController>();
        controller.ledgeHanging.edgeDetectionOffset = new Vector2(0f, 0.6f);
        controller.ledgeHanging.autoGrab = true;
        controller.ledgeHanging.hangOffset = new Vector3(-0.4f, -0.9f, 0f);
        controller.ledgeHanging.transitionTime = 0.2f;
        Func<CharacterState> state = () => controller.State;
        List<CharacterState> states = new List<CharacterState>();
        Play(0.2f, player.transform, state, states);

        Stage.Hold(InputConstants.RIGHT, true);
        // Holding RIGHT into the wall with a jump on the first frame makes the player rise, fall
        // and, with autoGrab, catch the ledge.
        Play(1.5f, player.transform, state, states, InputConstants.JUMP);
        Vector3 hang = player.transform.position;
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.LEFT, true);
        // Pressing jump while holding away from the wall should leap off the ledge within this 0.3
        // s.
        float peak = Play(0.3f, player.transform, state, states, InputConstants.JUMP);

        // Worked out from the hang offset: x = 3 - 0.4 = 2.6 and y = 3.5 - 0.9 = 2.6.
        Assert.Equal(3f - 0.4f, hang.x, 2);
        Assert.Equal(3.5f - 0.9f, hang.y, 2);
        Assert.True(peak > hang.y + 0.5f, "leapt up");
        Assert.True(player.transform.position.x < hang.x - 0.5f, "leapt away from the wall");
        Assert.Equal(new[] { CharacterState.IDLE, CharacterState.JUMPING, CharacterState.AIRBORNE, CharacterState.FALLING,
            CharacterState.LEDGE_HANGING, CharacterState.JUMPING, CharacterState.AIRBORNE }, states);
    }

    [Fact]
    public void RaysStopThePlayerAtCeilingsAndWallsAndLetItWalkOffALedge()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-3f, 20f, 0f);
        // A ceiling 0.4 thick with its top at 3, so its underside is at y 2.6 above the start.
        Stage.Ground(-2f, 2f, 3f, 0.4f);
        // A wall from x 6 to 7 whose tag marks it as no wall hit.
        Stage.Ground(6f, 7f, 4f, 4f).tag = TagConstants.NO_WALL_COLLISION;
        GameObject player = Stage.Player(Vector3.zero);
        Func<CharacterState> state = () => Stage.States(player).State;
        List<CharacterState> states = new List<CharacterState>();
        Play(0.5f, player.transform, state, states);

        float peak = Play(2f, player.transform, state, states, InputConstants.JUMP);
        float landedY = player.transform.position.y;
        Stage.Hold(InputConstants.RIGHT, true);
        Play(4f, player.transform, state, states);
        float stoppedX = player.transform.position.x;
        bool wallCollision = Stage.States(player).WallCollision;
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.LEFT, true);
        // Walking left for 4.5 s carries the player past the floor's left end at x -3, so it ends
        // falling.
        Play(4.5f, player.transform, state, states);

        // The head stops at the ceiling's underside, 2.6, so the centre can reach at most 2.6 -
        // 0.8 = 1.8 (plus 0.05 leeway); at least 1.3 shows a real jump.
        Assert.InRange(peak, Stage.HalfHeight + 0.5f, 2.6f - Stage.HalfHeight + 0.05f);
        Assert.Equal(Stage.HalfHeight, landedY, 3);
        // The side rays still stop the player at 6 - 0.4 = 5.6, even though the wall's tag keeps
        // WallCollision false.
        Assert.Equal(6f - Stage.SideReach, stoppedX, 1);
        Assert.False(wallCollision, "a wall tagged NoWallCollision is no wall hit");
        Assert.Equal(CharacterState.FALLING, states[states.Count - 1]);
        Assert.True(player.transform.position.y < -1f, "fell past the ledge");
    }

    [Fact]
    public void RaycastColliderCastsFromItsTurnedOffsetAlongItsTurnedDirection()
    {
        EngineHost.Reset();
        // The near box spans y 2.5 to 3.5 and the second spans y 4.5 to 5.5, both from x -1 to 1.
        GameObject near = Stage.Ground(-1f, 1f, 3.5f);
        Stage.Ground(-1f, 1f, 5.5f);
        GameObject upsideDown = new GameObject("UpsideDown");
        upsideDown.transform.position = new Vector3(1.5f, 1f, 0f);
        // Turned 180° about z, the offset (1, 0, 0) lands at x 1.5 - 1 = 0.5 and DOWN points up.
        upsideDown.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        RaycastCollider ray = new RaycastCollider();
        ray.transform = upsideDown.transform;
        ray.offset = new Vector3(1f, 0f, 0f);
        ray.direction = RC_Direction.DOWN;
        ray.distance = 1f;
        // A single bit for the Default layer, which Stage.Ground's boxes keep because they never
        // set a layer.
        int mask = 1 << LayerMask.NameToLayer(LayerConstants.DEFAULT);

        // The ray starts at (0.5, 1) and points up; the near box spans y 2.5 to 3.5.
        RaycastHit miss = ray.GetCollision(mask);
        // One extra unit gives a reach of 2, up to y 3, so the ray meets the near box at 2.5, 1.5
        // along.
        RaycastHit lengthened = ray.GetCollision(mask, 1f);
        // The asserted distance of 0.5 means that with -1 the cast begins at y 2, one unit further
        // along the ray.
        RaycastHit raised = ray.GetCollision(mask, 0f, -1f);
        // Four extra units reach y 6 and pass through both boxes, giving 2 hits.
        RaycastHit[] all = ray.GetAllCollision(mask, 4f, Vector3.zero);

        Assert.Null(miss.collider);
        Assert.False(ray.IsColliding(mask));
        Assert.Same(near.collider, lengthened.collider);
        Assert.Equal(1.5f, lengthened.distance, 3);
        Assert.Same(near.collider, raised.collider);
        Assert.Equal(0.5f, raised.distance, 3);
        // Shifted 2 units sideways, the origin leaves the boxes' x span of -1 to 1 whichever way
        // the shift turns, so nothing is hit.
        Assert.False(ray.IsColliding(mask, 1f, new Vector3(2f, 0f, 0f)));
        Assert.Equal(2, all.Length);
    }

    [Fact]
    public void InputManagerTakesSavedBindingsOverItsDefaultsAndReadsKeysAndPad()
    {
        EngineHost.Reset();
        // A fresh temporary folder means no saved bindings from earlier runs, so the first manager
        // reads only its defaults.
        EngineHost.SetDataFolder(Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid()));
        InputManager defaults = NextStartsInputManager();
        SaveInputManager saved = new SaveInputManager();
        saved.m_Axes = new Dictionary<string, KeyCode> { { InputConstants.JUMP, KeyCode.Z } };
        saved.m_ControllerAxes = new Dictionary<string, InControl.InputControlType> { { InputConstants.JUMP, InControl.InputControlType.Action2 } };
        SaveLoadInputManager.Save(saved);
        InputManager bound = NextStartsInputManager();

        Assert.Equal(KeyCode.Space, defaults.GetKeyMapping(InputConstants.JUMP));
        Assert.Equal(KeyCode.Z, bound.GetKeyMapping(InputConstants.JUMP));
        // Only JUMP was saved, so LEFT keeps its default key.
        Assert.Equal(KeyCode.LeftArrow, bound.GetKeyMapping(InputConstants.LEFT));
        Assert.Equal(InControl.InputControlType.Action2, bound.GetControllerMapping(InputConstants.JUMP));
        Assert.Equal(KeyCode.None, bound.GetKeyMapping("NoSuchAction"));

        EngineHost.SetKey(KeyCode.Z, true);
        // Down is true only in the frame the key went down; after one step the key reads as held.
        Assert.True(bound.GetButtonDown(InputConstants.JUMP));
        EngineHost.Step(Frame);
        Assert.False(bound.GetButtonDown(InputConstants.JUMP));
        Assert.True(bound.GetButton(InputConstants.JUMP));
        EngineHost.SetKey(KeyCode.Z, false);
        // Up is seen in the same frame the key is let go, before any step.
        Assert.True(bound.GetButtonUp(InputConstants.JUMP));
        Assert.False(bound.GetButton(InputConstants.JUMP));

        // The pad binding Action2 is read from JoystickButton1, as this press through JUMP shows.
        EngineHost.SetKey(KeyCode.JoystickButton1, true);
        Assert.True(bound.GetButtonDown(InputConstants.JUMP));
        EngineHost.SetKey(KeyCode.JoystickButton1, false);
        Assert.False(bound.AnyKeyDown);
        EngineHost.Step(Frame);
        // A full negative pad axis counts as LEFT held and as a key down.
        EngineHost.SetAxis("joystick 1 analog 5", -1f);
        Assert.True(bound.GetButton(InputConstants.LEFT));
        Assert.True(bound.AnyKeyDown);
    }

    // The InputManager the game makes on its next start, reading the bindings saved then.
    static InputManager NextStartsInputManager()
    {
        // Clearing the private static field makes Instance build a new manager, which reads
        // whatever bindings have been saved by then.
        typeof(InputManager).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return InputManager.Instance;
    }
}
