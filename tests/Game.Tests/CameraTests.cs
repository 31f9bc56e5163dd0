/*
 * Checks which offset the rig's child camera takes as the player walks through CameraChangeTrigger
 * zones. WalkingPlayer resets the engine, builds a floor, a player and a rig following it, and
 * leaves right held for the rest of the test. WalkPast steps until the player passes an x and then
 * runs a further second, so the camera has finished easing before AssertOffset reads the child
 * named "Camera". The last test checks the same handover on the older RaycastCharacterController
 * player through its CameraTrigger property.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>
    /// The child camera's offset when no trigger is in force; every check made outside all triggers
    /// expects it.
    /// </summary>
    static readonly Vector3 s_RigOffset = new Vector3(0f, 1f, -10f);

    // A long floor, the player at its start walking right, and the camera rig following it.
    static GameObject WalkingPlayer(out CameraFollow4 rig)
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 60f, 0f);
        GameObject player = Stage.Player(Vector3.zero);
        rig = Stage.CameraRig(player);
        Stage.Hold(InputConstants.RIGHT, true);
        return player;
    }

    // Walks on until the player is past x, then lets the camera settle for a second.
    static void WalkPast(GameObject player, float x)
    {
        // There is no frame cap, so the loop returns only once the player's x exceeds x.
        while (player.transform.position.x < x)
        {
            EngineHost.Step(1f / 60f);
        }
        EngineHost.RunSeconds(1f);
    }

    static void AssertOffset(Vector3 expected, CameraFollow4 rig)
    {
        Vector3 offset = rig.transform.Find("Camera").localPosition;
        // Compares the whole offset vector within 0.05 units of distance, so a camera still easing
        // toward its offset fails.
        Assert.True((offset - expected).magnitude < 0.05f, "camera offset " + offset + ", expected " + expected);
    }

    [Fact]
    public void CameraFollowsThePlayerAndTakesATriggersSettingsOnlyWhileInside()
    {
        CameraFollow4 rig;
        GameObject player = WalkingPlayer(out rig);
        Vector3 inside = new Vector3(0f, 3f, -6f);
        Stage.CameraTrigger(10f, 16f, Stage.CameraProperties(inside));

        // After 1.5 s of walking, the rig's x must still be exactly 0: this first short stretch
        // does not drag the rig along.
        EngineHost.RunSeconds(1.5f);
        float rigInDeadZone = rig.transform.position.x;
        WalkPast(player, 6f);
        // This is taken after the settle second, and the player must lead the rig by 0 to 4 units.
        float behind = player.transform.position.x - rig.transform.position.x;
        AssertOffset(s_RigOffset, rig);
        WalkPast(player, 11f);
        AssertOffset(inside, rig);
        WalkPast(player, 17f);

        Assert.Equal(0f, rigInDeadZone);
        Assert.InRange(behind, 0f, 4f);
        AssertOffset(s_RigOffset, rig);
    }

    [Fact]
    public void TriggersHandOverToTheOneStillHeldOrJustEnteredWhenTheFirstIsLeft()
    {
        CameraFollow4 rig;
        GameObject player = WalkingPlayer(out rig);
        Vector3 first = new Vector3(0f, 3f, -6f);
        Vector3 second = new Vector3(0f, 5f, -4f);
        // These two overlap. At 15 the player is in both and keeps the first's offset. At 21 it
        // has left the first and takes the second's. At 29 it is past both and back to the
        // default.
        Stage.CameraTrigger(10f, 20f, Stage.CameraProperties(first));
        Stage.CameraTrigger(14f, 28f, Stage.CameraProperties(second));
        // 0.7 apart, the player's width: it leaves the first in the frame it enters the second.
        Stage.CameraTrigger(40f, 44f, Stage.CameraProperties(first));
        Stage.CameraTrigger(44.7f, 50f, Stage.CameraProperties(second));

        WalkPast(player, 11f);
        AssertOffset(first, rig);
        WalkPast(player, 15f);
        AssertOffset(first, rig);
        WalkPast(player, 21f);
        AssertOffset(second, rig);
        WalkPast(player, 29f);
        AssertOffset(s_RigOffset, rig);
        WalkPast(player, 41f);
        AssertOffset(first, rig);
        WalkPast(player, 46f);
        AssertOffset(second, rig);
    }

    [Fact]
    public void TheAllInOnePlayerTakesTheTriggerItEntersInTheFrameItLeavesAnother()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 60f, 0f);
        // 0.7 apart, the player's width, as above.
        CameraChangeTrigger first = Stage.CameraTrigger(1f, 4f, Stage.CameraProperties(s_RigOffset));
        CameraChangeTrigger second = Stage.CameraTrigger(4.7f, 10f, Stage.CameraProperties(s_RigOffset));
        RaycastCharacterController controller = Stage.OldPlayer(Vector3.zero).GetComponent<RaycastCharacterController>();
        Stage.Hold(InputConstants.RIGHT, true);

        EventBusTests.RunUntil(() => controller.transform.position.x > 2f, 3f);
        Assert.Same(first, controller.CameraTrigger);
        // By x 6 it has crossed the 0.7 gap, leaving first and entering second in the same frame,
        // and it must now hold second.
        EventBusTests.RunUntil(() => controller.transform.position.x > 6f, 3f);
        Assert.Same(second, controller.CameraTrigger);
    }
}
