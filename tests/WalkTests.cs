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

        Assert.True(Vector2.Distance(s.player.transform.position, new Vector2(3, -3)) < 0.3f);
        Bounds desk = s.obstacle.GetComponent<BoxCollider2D>().bounds;
        Assert.DoesNotContain(WalkableArea.ii.grid.path, node => desk.Contains(new Vector3(node.worldPosition.x, node.worldPosition.y, desk.center.z)));
        Assert.Empty(EngineHost.Exceptions);
    }
}
