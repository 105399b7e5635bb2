/*
 * Builds the example scene, clicks a floor point, runs the engine until the player stops walking,
 * then checks the player ended within 0.3 units, the path avoided the desk, and no engine
 * exceptions occurred.
 */
using UnityEngine;
using VELRALIX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WalkTests
{
    [Fact]
    public void ClickOnTheFloorWalksThePlayerAroundTheDeskToTheSpot()
    {
        ExampleScene s = ExampleScene.Build();
        EngineHost.Step();
        s.ClickAt(new Vector2(3, -3));
        Assert.True(EngineHost.RunUntil(() => !s.player.WALKING, 1200));

        Assert.True(ScriptTests.Distance(s.player.transform.position, new Vector2(3, -3)) < 0.3f);
        Bounds desk = s.obstacle.GetComponent<BoxCollider2D>().bounds;
        // The comparisons are strict, so a node lying exactly on the desk collider's bounds edge
        // still passes.
        Assert.DoesNotContain(WalkableArea.ii.grid.path, node => node.worldPosition.x > desk.min.x && node.worldPosition.x < desk.max.x && node.worldPosition.y > desk.min.y && node.worldPosition.y < desk.max.y);
        Assert.Empty(EngineHost.Exceptions);
    }
}
