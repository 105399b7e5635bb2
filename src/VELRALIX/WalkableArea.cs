/*
 * Finds a walking route between two world points on the grid given through SetGrid, which must be
 * called before FindPath. FindPath maps both points to nodes and, if the target is unwalkable,
 * swaps it for a walkable node on the line back toward the start. It then runs A* with a
 * VELRALIX_Heap open set and a HashSet closed set, keeping costs and parent links on the node
 * objects themselves. On success RetracePath follows those parent links back from the target.
 * Other code reaches the class through ii, which finds the instance lazily.
 */
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// A* pathfinding over a VELRALIX_Grid; the found path is written to grid.path.
    /// </summary>
    public class WalkableArea : BaseBehaviour
    {
        public VELRALIX_Grid grid;
        static WalkableArea _ii = null;

        public static WalkableArea ii
        {
            get
            {
                if (_ii == null)
                {
                    _ii = (WalkableArea)FindObjectOfType(typeof(WalkableArea));
                }
                return _ii;
            }
        }

        public void SetGrid(VELRALIX_Grid _grid)
        {
            grid = _grid;
        }

        public void FindPath(Vector2 startPos, Vector2 TargetPos)
        {

            VELRALIX_Node StartNode = grid.GetNodeFromWorldPoint(startPos);
            VELRALIX_Node TargetNode = grid.GetNodeFromWorldPoint(TargetPos);

            //We can allow the actor to walk towards the closest walkable node.
            if (!TargetNode.walkable)
            {
                TargetNode = findClosestWalkableNode(StartNode, TargetNode);
            }

            VELRALIX_Heap<VELRALIX_Node> OpenSet = new VELRALIX_Heap<VELRALIX_Node>(grid.MaxSize);
            HashSet<VELRALIX_Node> ClosedSet = new HashSet<VELRALIX_Node>();
            OpenSet.Add(StartNode);

            while (OpenSet.Count > 0)
            {
                VELRALIX_Node currentNode = OpenSet.RemoveFirst();
                ClosedSet.Add(currentNode);

                // Reaching the target ends the search. If the open set empties first, FindPath
                // returns without touching grid.path, so the previous path stays.
                if (currentNode == TargetNode)
                {
                    RetracePath(StartNode, TargetNode);
                    return;
                }
                foreach (VELRALIX_Node neighbour in grid.GetNeighBours(currentNode))
                {
                    if (!neighbour.walkable || ClosedSet.Contains(neighbour))
                    {
                        continue;
                    }
                    int newMovementCost = currentNode.gCost + GetNodeDistance(currentNode, neighbour);
                    // A neighbour is updated when this route is cheaper or when it has not been
                    // queued yet. SortUp is needed after its gCost drops so the heap order
                    // reflects the lower cost.
                    if (newMovementCost < neighbour.gCost || !OpenSet.Contains(neighbour))
                    {
                        neighbour.gCost = newMovementCost;
                        neighbour.hCost = GetNodeDistance(neighbour, TargetNode);
                        neighbour.parent = currentNode;
                        if (!OpenSet.Contains(neighbour))
                        {
                            OpenSet.Add(neighbour);
                        }
                        else
                        {
                            OpenSet.SortUp(neighbour);
                        }
                    }
                }
            }
        }

        void RetracePath(VELRALIX_Node startNode, VELRALIX_Node endNode)
        {
            List<VELRALIX_Node> path = new List<VELRALIX_Node>();
            VELRALIX_Node currentNode = endNode;

            // The list holds the target but not the start node, ordered from start to target after
            // Reverse. It relies on parent links set during this search.
            while (currentNode != startNode)
            {
                path.Add(currentNode);
                currentNode = currentNode.parent;
            }
            path.Reverse();
            grid.path = path;
        }
        /// <summary>
        /// Octile distance: 10 per straight step and 14 per diagonal step. For example, dx=3 and
        /// dy=1 give 14*1 + 10*2 = 34.
        /// </summary>
        int GetNodeDistance(VELRALIX_Node a, VELRALIX_Node b)
        {
            int distX = Mathf.Abs(a.gridX - b.gridX);
            int distY = Mathf.Abs(a.gridY - b.gridY);

            if (distX > distY)
            {
                return 14 * distY + 10 * (distX - distY);
            }
            return 14 * distX + 10 * (distY - distX);
        }

        VELRALIX_Node findClosestWalkableNode(VELRALIX_Node startNode, VELRALIX_Node targetNode)
        {

            Vector2 samplePoint;
            VELRALIX_Node closestNode;
            if (!targetNode.walkable)
            {

                // Samples 30 points from the target toward the start. At i = 30 the point is the
                // start itself, so a walkable start always yields a result. Sampling uses
                // WalkableArea.ii.grid, not this instance's grid field.
                for (int i = 1; i <= 30; i++)
                {
                    samplePoint = Vector2.Lerp(targetNode.worldPosition, startNode.worldPosition, i / 30f);
                    closestNode = WalkableArea.ii.grid.GetNodeFromWorldPoint(samplePoint);
                    if (closestNode.walkable)
                        return closestNode;
                }
            }
            return targetNode;
        }
    }
}
