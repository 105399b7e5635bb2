using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    /// <summary>
    /// Square nodes over the bounds of this object's PolygonCollider2D, built on first use. A node is walkable when
    /// the polygon holds its centre and no collider on VELRALIX_Defaults.unWalkableMask does. WalkableArea writes
    /// the path it finds to path.
    /// </summary>
    [RequireComponent(typeof(PolygonCollider2D))]
    public class VELRALIX_Grid : BaseBehaviour
    {
        [Comment("The side of one path finding node, in world units. Smaller nodes follow the walkable area closer.", true)]
        public float nodeSize = 0.25f;

        public List<VELRALIX_Node> path = new List<VELRALIX_Node>();

        VELRALIX_Node[,] nodes;
        Vector2 origin;

        VELRALIX_Node[,] Nodes
        {
            get
            {
                if (nodes == null)
                {
                    CreateGrid();
                }
                return nodes;
            }
        }

        public int MaxSize
        {
            get { return Nodes.Length; }
        }

        void CreateGrid()
        {
            PolygonCollider2D area = GetComponent<PolygonCollider2D>();
            Bounds bounds = area.bounds;
            origin = bounds.min;
            nodes = new VELRALIX_Node[Mathf.Max(1, Mathf.CeilToInt(bounds.size.x / nodeSize)), Mathf.Max(1, Mathf.CeilToInt(bounds.size.y / nodeSize))];

            for (int x = 0; x < nodes.GetLength(0); x++)
            {
                for (int y = 0; y < nodes.GetLength(1); y++)
                {
                    Vector2 centre = origin + new Vector2((x + 0.5f) * nodeSize, (y + 0.5f) * nodeSize);
                    // A ray of zero length finds the collider holding the point.
                    bool walkable = area.OverlapPoint(centre) && !Physics2D.Raycast(centre, Vector2.zero, Mathf.Infinity, VELRALIX_Defaults.ii.unWalkableMask);
                    nodes[x, y] = new VELRALIX_Node(walkable, centre, x, y);
                }
            }
        }

        /// <summary>
        /// The node holding the point; a point outside the grid gets the nearest edge node.
        /// </summary>
        public VELRALIX_Node GetNodeFromWorldPoint(Vector2 worldPoint)
        {
            VELRALIX_Node[,] grid = Nodes;
            int x = Mathf.Clamp(Mathf.FloorToInt((worldPoint.x - origin.x) / nodeSize), 0, grid.GetLength(0) - 1);
            int y = Mathf.Clamp(Mathf.FloorToInt((worldPoint.y - origin.y) / nodeSize), 0, grid.GetLength(1) - 1);
            return grid[x, y];
        }

        /// <summary>
        /// The up to eight nodes around the given one, diagonals included.
        /// </summary>
        public List<VELRALIX_Node> GetNeighBours(VELRALIX_Node node)
        {
            List<VELRALIX_Node> neighbours = new List<VELRALIX_Node>();
            VELRALIX_Node[,] grid = Nodes;

            for (int x = node.gridX - 1; x <= node.gridX + 1; x++)
            {
                for (int y = node.gridY - 1; y <= node.gridY + 1; y++)
                {
                    if ((x == node.gridX && y == node.gridY) || x < 0 || y < 0 || x >= grid.GetLength(0) || y >= grid.GetLength(1))
                        continue;
                    neighbours.Add(grid[x, y]);
                }
            }
            return neighbours;
        }
    }
}
