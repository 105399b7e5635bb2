/*
 * Checks text helpers in Utilities (emotion tags, line splitting and placeholder filling) and the
 * pathfinding pieces: the heap that orders nodes, and WalkableArea paths over the office grid. The
 * path test reads grid.path after each FindPath, so the assertions that follow each call look at
 * that call's result.
 */
using System.Collections.Generic;
using UnityEngine;
using VELRALIX;
using Xunit;

public class TextAndPathTests
{
    [Theory]
    [InlineData("Fine. [sad]", ActorEmotions.normal, ActorEmotions.sad, "Fine.")]
    [InlineData("[nope]Hi [there]", ActorEmotions.normal, ActorEmotions.normal, "[nope]Hi [there]")]
    public void EmotionTagsAtEitherEndAreTakenOutOfTheLine(string line, ActorEmotions prefix, ActorEmotions suffix, string text)
    {
        Utilities.ActorEmotionMessage message = Utilities.GetEmotions(line);
        Assert.Equal((prefix, suffix, text), (message.prefixEmotion, message.suffixEmotion, message.formattedMessage));
    }

    [Fact]
    public void SplitStringKeepsEveryLineWhateverTheBreak()
    {
        // "\r\n" counts as one break, "\n\n" leaves an empty line between b and c, and a lone "\r"
        // also splits.
        Assert.Equal(new[] { "a", "b", "", "c", "d" }, Utilities.splitString("a\r\nb\n\nc\rd"));
    }

    [Fact]
    public void PlaceholdersTakeTheFocusedAndSelectedNamesAndLeaveTheRest()
    {
        ExampleScene s = ExampleScene.Build();
        s.defaults.FocusedObjNameVariable = "$o";
        EngineHost.Step();

        // $obj takes the object's display name and the configured $o its unique name; $sel stays
        // because nothing is selected.
        Assert.Equal("lava lamp, Lamp, $sel", Utilities.FormatMessage("$obj, $o, $sel", s.lamp));
        Assert.Equal("$obj, $o", Utilities.FormatMessage("$obj, $o", null));
        s.player.SelectedInventoryObject = s.lamp.GetComponent<Item>();
        Assert.Equal("Use lava lamp", Utilities.FormatMessage("Use $sel", null));
    }

    [Fact]
    public void HeapGivesTheLowestCostFirstAndTheLowerHeuristicOnATie()
    {
        // The f costs (g + h) are 10, 7, 10, 18, 2 and 6, so node 4 comes out first; nodes 0 and 2
        // tie at 10, and node 0 wins on its h of 5 against 8.
        int[][] costs = { new[] { 5, 5 }, new[] { 3, 4 }, new[] { 2, 8 }, new[] { 9, 9 }, new[] { 1, 1 }, new[] { 6, 0 } };
        VELRALIX_Heap<VELRALIX_Node> heap = new VELRALIX_Heap<VELRALIX_Node>(costs.Length);
        List<VELRALIX_Node> nodes = new List<VELRALIX_Node>();
        foreach (int[] c in costs)
        {
            VELRALIX_Node node = new VELRALIX_Node(true, Vector2.zero, 0, 0) { gCost = c[0], hCost = c[1] };
            nodes.Add(node);
            heap.Add(node);
        }
        VELRALIX_Node first = heap.RemoveFirst();
        Assert.Same(nodes[4], first);
        Assert.False(heap.Contains(first));
        Assert.True(heap.Contains(nodes[3]));
        List<int> order = new List<int>();
        while (heap.Count > 0) order.Add(nodes.IndexOf(heap.RemoveFirst()));
        Assert.Equal(new[] { 5, 1, 0, 2, 3 }, order);
    }

    [Fact]
    public void PathToAnUnwalkableOrOutsidePointEndsOnTheClosestWalkableNode()
    {
        ExampleScene s = ExampleScene.Build();
        EngineHost.Step();
        VELRALIX_Grid grid = WalkableArea.ii.grid;

        WalkableArea.ii.FindPath(new Vector2(-6, -3), new Vector2(0, -3));
        VELRALIX_Node end = grid.path[grid.path.Count - 1];
        Assert.True(end.walkable);
        // (0, -3) is not walkable, so the path stops on a walkable node to its left.
        Assert.InRange(end.worldPosition.x, -1.3f, -1f);
        Assert.InRange(end.worldPosition.y, -3.2f, -2.8f);

        WalkableArea.ii.FindPath(new Vector2(-6, -3), new Vector2(3, 3));
        end = grid.path[grid.path.Count - 1];
        // A target outside the walkable area ends on the closest walkable node.
        Assert.Equal(new Vector2(3.125f, -1.625f), end.worldPosition);

        // The cheapest route: 38 straight steps and 2 diagonal ones.
        WalkableArea.ii.FindPath(new Vector2(-8.875f, -4.375f), new Vector2(1.125f, -3.875f));
        int cost = 0;
        VELRALIX_Node prev = grid.GetNodeFromWorldPoint(new Vector2(-8.875f, -4.375f));
        // 38 × 10 + 2 × 14 = 408; a step that changes both grid x and grid y counts as diagonal.
        foreach (VELRALIX_Node node in grid.path) { cost += node.gridX != prev.gridX && node.gridY != prev.gridY ? 14 : 10; prev = node; }
        Assert.Equal(408, cost);
    }
}
