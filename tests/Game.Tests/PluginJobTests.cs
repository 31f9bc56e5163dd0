/*
 * Drives plugin-backed behaviour through EngineHost: iTween paths moving platforms, a
 * PlatformSwitch starting and stopping those tweens, and Dialoguer conversations typed letter by
 * letter into a UILabel. Each test resets the host, builds its objects in code, runs for set times
 * and checks positions, velocities and label text. SwitchTests also uses AssertNear.
 */
using UnityEngine;
using Xunit;

public class PluginJobTests
{
    /// <summary>
    /// The two node texts of the Temp dialogue, which the label shows once each node is fully
    /// typed.
    /// </summary>
    const string TempLine1 = "Placeholder line 1 of the Temp dialogue.";
    const string TempLine2 = "Placeholder line 2 of the Temp dialogue.";

    [Fact]
    public void TweenPlatformMovesAlongItsPathAndBack()
    {
        EngineHost.Reset();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        // The path is 4 along x, then 3 up, 7 units in all, covered in 2 s, so the platform moves
        // 3.5 units a second; pingPong then runs it back.
        Platform platform = BuildTweenPlatform("Lift", Vector3.zero, new[] { new Vector3(4f, 0f, 0f), new Vector3(4f, 3f, 0f) }, iTween.LoopType.pingPong);

        EngineHost.RunSeconds(0.5f);
        AssertNear(new Vector3(1.75f, 0f, 0f), platform.transform.position);
        AssertNear(new Vector3(3.5f, 0f, 0f), platform.ActualVelocity);
        EngineHost.RunSeconds(1f);
        // 1.5 s in, the platform is 5.25 along the path: 4 along x and 1.25 up the second leg.
        AssertNear(new Vector3(4f, 1.25f, 0f), platform.transform.position);
        AssertNear(new Vector3(0f, 3.5f, 0f), platform.ActualVelocity);
        EngineHost.RunSeconds(0.5f);
        AssertNear(new Vector3(4f, 3f, 0f), platform.transform.position);

        EngineHost.RunSeconds(1.5f);
        // 1.5 s after reaching the end it is 5.25 back, so 1.75 from the start, with its velocity
        // reversed.
        AssertNear(new Vector3(1.75f, 0f, 0f), platform.transform.position);
        AssertNear(new Vector3(-3.5f, 0f, 0f), platform.ActualVelocity);
        EngineHost.RunSeconds(0.5f);
        AssertNear(Vector3.zero, platform.transform.position);
    }

    [Fact]
    public void PlatformSwitchStartsTheTweensAndOnSwitchOffSendsBackOrHoldsThePlatforms()
    {
        EngineHost.Reset();
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        // Both tweens wait for the switch and move 4 in 2 s, 2 units a second; only the first
        // resets when made inactive.
        Platform returning = BuildTweenPlatform("Returning", Vector3.zero, new[] { new Vector3(4f, 0f, 0f) }, iTween.LoopType.none, false);
        returning.m_ResetOnInactive = true;
        Platform holding = BuildTweenPlatform("Holding", new Vector3(0f, 3f, 0f), new[] { new Vector3(4f, 3f, 0f) }, iTween.LoopType.none, false);
        PlatformSwitch lever = new GameObject("PlatformSwitch").AddComponent<PlatformSwitch>();
        lever.m_TriggeredPlatforms = new[] { returning, holding };

        EngineHost.RunSeconds(0.5f);
        Assert.False(returning.IsActive);
        AssertNear(Vector3.zero, returning.transform.position);

        lever.SwitchOn();
        EngineHost.RunSeconds(1f);
        AssertNear(new Vector3(2f, 0f, 0f), returning.transform.position);
        AssertNear(new Vector3(2f, 3f, 0f), holding.transform.position);

        lever.SwitchOff();
        EngineHost.RunSeconds(0.5f);
        // Switched off, the returning platform heads back at 2 a second and reaches its start 1 s
        // later, while the holding one stays where it stopped.
        AssertNear(new Vector3(1f, 0f, 0f), returning.transform.position);
        EngineHost.RunSeconds(1f);
        AssertNear(Vector3.zero, returning.transform.position);
        AssertNear(new Vector3(2f, 3f, 0f), holding.transform.position);

        lever.SwitchOn();
        EngineHost.RunSeconds(0.5f);
        AssertNear(new Vector3(1f, 0f, 0f), returning.transform.position);
        // Switched on again, each resumes from where it is; the holding one moves from x 2 to 3 in
        // 0.5 s.
        AssertNear(new Vector3(3f, 3f, 0f), holding.transform.position);
    }

    [Fact]
    public void IntroductionDialogueIsTypedNodeByNodeIntoTheLabelThenTheGameMovesOn()
    {
        EngineHost.Reset();
        UILabel label;
        DialogueManager dialogue = BuildDialogueManager(out label);
        IntroductionManager introduction = dialogue.gameObject.AddComponent<IntroductionManager>();
        introduction.m_IntroductionDialogue = DialoguerDialogues.Temp;
        introduction.m_TimeBeforeStart = 0.5f;

        EventBusTests.RunUntil(() => label.text == "P", 1f);
        // At 0.05 s a letter, the 40-letter line needs 2 s, within the 5 s allowed.
        EventBusTests.RunUntil(() => label.text == TempLine1, 5f);
        // The label going back to a single first letter shows that the next node has begun.
        EventBusTests.RunUntil(() => label.text == "P", 2f);
        EventBusTests.RunUntil(() => label.text == TempLine2, 5f);
        Assert.False(dialogue.ConversationIsFinished);

        EventBusTests.RunUntil(() => dialogue.ConversationIsFinished, 2f);
        Assert.Equal(TempLine2, label.text);
        EngineHost.Step(1f / 60f);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);
    }

    [Fact]
    public void ShowAllDialogueShowsTheWholeWrappedLineAndEndDialogueCutsTheConversationOff()
    {
        EngineHost.Reset();
        UILabel label;
        DialogueManager dialogue = BuildDialogueManager(out label);
        // A width of 12 wraps the 40-letter line at spaces into four rows.
        label.lineWidth = 12;
        EngineHost.Step(1f / 60f);

        Dialoguer.StartDialogue(DialoguerDialogues.Temp);
        EngineHost.Run(4);
        // 4 frames, about 0.067 s, is past one letter time but short of two.
        Assert.Equal("P", label.text);
        dialogue.ShowAllDialogue();
        EngineHost.Run(2);
        Assert.Equal("Placeholder\nline 1 of\nthe Temp\ndialogue.", label.text);
        Assert.False(dialogue.IsFinished);
        // IsFinished turns true only after the 0.5 s of m_TimeBeforeDisappearance has passed.
        EngineHost.RunSeconds(0.6f);
        Assert.True(dialogue.IsFinished);
        Assert.False(dialogue.ConversationIsFinished);

        Dialoguer.ContinueDialogue();
        EngineHost.Run(10);
        string shown = label.text;
        Assert.StartsWith("P", shown);
        // Ending in the middle of a node sets both flags and leaves the partly typed text in the
        // label.
        Dialoguer.EndDialogue();
        EngineHost.RunSeconds(0.5f);
        Assert.True(dialogue.IsFinished);
        Assert.True(dialogue.ConversationIsFinished);
        Assert.Equal(shown, label.text);
    }

    /// <summary>
    /// With playAutomatically false, the tween waits for a switch to play it.
    /// </summary>
    internal static Platform BuildTweenPlatform(string name, Vector3 start, Vector3[] path, iTween.LoopType loopType, bool playAutomatically = true)
    {
        GameObject platform = new GameObject(name);
        platform.transform.position = start;
        platform.AddComponent<BoxCollider>().size = new Vector3(2f, 0.5f, 1f);
        iTweenEvent tween = platform.AddComponent<iTweenEvent>();
        tween.type = iTweenEvent.TweenType.MoveTo;
        tween.path = path;
        tween.time = 2f;
        tween.loopType = loopType;
        tween.playAutomatically = playAutomatically;
        platform.AddComponent<iTweenManager>();
        return platform.AddComponent<Platform>();
    }

    static DialogueManager BuildDialogueManager(out UILabel label)
    {
        GameObject popup = new GameObject("DialoguePopup");
        label = popup.AddComponent<UILabel>();
        DialogueManager dialogue = popup.AddComponent<DialogueManager>();
        dialogue.m_NextLetterTime = 0.05f;
        dialogue.m_TimeBeforeDisappearance = 0.5f;
        return dialogue;
    }

    internal static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // A tolerance of 0.1 is wider than one frame's step at these speeds: 3.5 × 1/60 ≈ 0.06.
        Assert.True(Vector3.Distance(expected, actual) < 0.1f, "expected " + expected + " but was " + actual);
    }
}
