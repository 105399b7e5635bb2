using UnityEngine;

namespace VELRALIX
{
    /// <summary>
    /// One cell of a VELRALIX_Grid with the costs WalkableArea's A* keeps on it.
    /// </summary>
    public class VELRALIX_Node : IHeapItem<VELRALIX_Node>
    {
        public bool walkable;
        public Vector2 worldPosition;
        public int gridX;
        public int gridY;

        public int gCost;
        public int hCost;
        public VELRALIX_Node parent;

        public int HeapIndex { get; set; }

        public VELRALIX_Node(bool _walkable, Vector2 _worldPosition, int _gridX, int _gridY)
        {
            walkable = _walkable;
            worldPosition = _worldPosition;
            gridX = _gridX;
            gridY = _gridY;
        }

        /// <summary>
        /// Negative when this node comes first: the lower gCost + hCost, on a tie the lower hCost.
        /// </summary>
        public int CompareTo(VELRALIX_Node other)
        {
            int compare = (gCost + hCost).CompareTo(other.gCost + other.hCost);
            if (compare == 0)
            {
                compare = hCost.CompareTo(other.hCost);
            }
            return compare;
        }
    }
}
