/*
 * Runs a shock bomb and a position follower on one target through the frame loop. After 40 steps
 * the bomb still exists and the follower sits on the moved target; after 170 more steps the bomb
 * has destroyed itself.
 */
using UnityEngine;
using Xunit;

public class FrameLoopTests
{
    [Fact]
    public void ShockBombFollowsItsTargetThenEndsItself()
    {
        var target = new GameObject("Target");
        var bomb = new GameObject("ShockBomb", typeof(LineRenderer)).AddComponent<ShockBomb>();
        var follower = new GameObject("Follower").AddComponent<MatchPosition>();
        // Kept disabled while matchedObj is assigned, so enabling it starts the component with its
        // target already set.
        follower.enabled = false;
        follower.matchedObj = target.transform;
        follower.enabled = true;
        bomb.SetPos(target);
        bomb.StartCoroutine(bomb.Go());

        target.transform.position = new Vector3(3f, 0f, 4f);
        Engine.Step(40);
        Assert.True(bomb != null);
        Assert.Equal(new Vector3(3f, 0f, 4f), follower.transform.position);

        Engine.Step(170);
        Assert.True(bomb == null);
        Object.Destroy(target);
        Object.Destroy(follower.gameObject);
        // One more step lets the deferred destroys finish before the next test.
        Engine.Step(1);
    }
}
