/*
 * Checks that SequentialITweenManager plays the two iTweenEvent moves on one object in turn,
 * starting the second only once the first has finished.
 */
using UnityEngine;
using Xunit;

public class ITweenTests
{
    [Fact]
    public void SequentialITweenManagerPlaysItsTweensOneAfterAnother()
    {
        EngineHost.Reset();
        var go = new GameObject("Sequence");
        iTweenEvent first = go.AddComponent<iTweenEvent>();
        first.type = iTweenEvent.TweenType.MoveTo;
        first.vector = new Vector3(2f, 0f, 0f);
        first.time = 1f;
        // Both tweens report completion through ContinueSequence.
        first.oncomplete = "ContinueSequence";
        iTweenEvent second = go.AddComponent<iTweenEvent>();
        second.type = iTweenEvent.TweenType.MoveTo;
        second.vector = new Vector3(2f, 3f, 0f);
        second.time = 1f;
        second.oncomplete = "ContinueSequence";
        go.AddComponent<SequentialITweenManager>();

        // At 0.5 s, in 0.02 s steps, the first 1 s move is about half done (x near 1), and y has
        // not changed, so the second move has not started.
        EngineHost.RunSeconds(0.5f, 0.02f);
        Assert.Equal(1f, go.transform.position.x, 1);
        Assert.Equal(0f, go.transform.position.y, 3);

        // At 1.5 s the first move has ended at x 2 and the second is part way up, with y between 1
        // and 2.
        EngineHost.RunSeconds(1f, 0.02f);
        Assert.Equal(2f, go.transform.position.x, 3);
        Assert.InRange(go.transform.position.y, 1f, 2f);

        EngineHost.RunSeconds(0.6f, 0.02f);
        Assert.True(go.transform.position.y < 3f);
    }
}
