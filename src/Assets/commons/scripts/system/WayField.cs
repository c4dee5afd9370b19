/*
 * Keeps a rectangular grid of flag-typed cells laid over the world and finds routes across it.
 * Cells live in one flat array indexed x + wCount*y. PositionToIndex and PointToPosition convert
 * between world positions and grid coordinates using shift and the step vectors AB and BC.
 * FindPath turns both ends into grid points and runs findPath, an A* search over four-way moves of
 * cost 1, then rebuilds the route from each cell's previous link. findPath writes its scores into
 * the shared cells, so GetCost and MarkAllReachablePointFrom read whatever the last search left
 * there.
 */
using game;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

namespace game
{
    public class WayField : MonoBehaviour {

        #region Instance
        /// <summary>
        /// Set by Awake, so it points at whichever WayField woke last.
        /// </summary>
        public static WayField Instance { get; private set; }
        void Awake()
        {
            Instance = this;
        }
        #endregion

        struct Point
        {
            public int x;
            public int y;

            public Point(int _x, int _y)
            {
                x = _x;
                y = _y;
            }

            /// <summary>
            /// The casts truncate toward zero, so fractional grid coordinates (1.7, 0.2) give cell
            /// (1, 0), and a small negative such as -0.4 also becomes 0.
            /// </summary>
            public Point(Vector2 a)
            {
                x = (int)(a.x);
                y = (int)(a.y);
            }

            /// <summary>
            /// Sentinel stored as the start cell's previous link; getPathForNode stops walking back
            /// when it reaches it.
            /// </summary>
            public static Point empty = new Point(-1, -1);

            public static bool Compare(Point pointA, Point pointB)
            {
                return pointA.x == pointB.x && pointA.y == pointB.y;
            }
        }

        public int hCount;
        public int wCount;
        public Vector2 size;
        public Vector2 shift;
        /// <summary>
        /// World offset between neighbouring rows (one step in y); BC below is the offset between
        /// neighbouring columns (one step in x).
        /// </summary>
        [HideInInspector]
        public Vector2 AB;
        [HideInInspector]
        public Vector2 BC;
        public float A = 90;
        public float zRotation = 10;

        [SerializeField, HideInInspector]
        Cell[] cells = new Cell[0];
        /// <summary>
        /// type holds combined ROAD_CELL_TYPE flags. cost is the step count from the last search's
        /// start, and fullCost is that count plus the heuristic, or int.MaxValue if that search
        /// never reached the cell. previous is the cell it was reached from.
        /// </summary>
        [Serializable]
        class Cell
        {
            public ROAD_CELL_TYPE type;
            public int cost;
            public int fullCost;
            public Point previous;
        }

        /// <summary>
        /// Rebuilds only when the array size no longer matches hCount * wCount; a rebuild drops
        /// every stored cell type and leaves fresh cells with default values.
        /// </summary>
        public void TryResize()
        {
            if (cells.Length == hCount * wCount)
                return;

            cells = new Cell[hCount * wCount];
            int y = 0;
            for (int i = 0; i < hCount; i++)
                for (int j = 0; j < wCount; j++)
                {
                    Cell c = new Cell() {  };
                    cells[y] = c;
                    y++;
                }
        }

        /// <summary>
        /// Indexes outside the grid read as WALL, so callers see them as impassable.
        /// </summary>
        public ROAD_CELL_TYPE GetType(int i)
        {
            if (i >= cells.Length || i < 0)
                return ROAD_CELL_TYPE.WALL;

            return cells[i].type;
        }

        /// <summary>
        /// Returns fullCost, not cost, from the most recent search; unreached cells and indexes
        /// outside the grid give int.MaxValue.
        /// </summary>
        public int GetCost(int i)
        {
            if (i >= cells.Length || i < 0)
                return int.MaxValue;

            return cells[i].fullCost;
        }

        /// <summary>
        /// Maps (x, y) to x + wCount*y without any bounds check.
        /// </summary>
        Cell getCell(Point p)
        {
            return cells[p.x+wCount*p.y];
        }

        public void SetCell(int i, ROAD_CELL_TYPE type)
        {
            if (i >= cells.Length || i < 0)
                return;

            cells[i].type = type;
        }

        /// <summary>
        /// ORs the flags in and keeps those already set, whereas SetCell replaces them all.
        /// </summary>
        public void AddToCell(int i, ROAD_CELL_TYPE type)
        {
            if (i >= cells.Length || i < 0)
                return;

            cells[i].type |= type;
        }

        /// <summary>
        /// Subtracts only when every bit of type is already set, so the subtraction acts as
        /// clearing those bits; if type is only partly present, nothing changes.
        /// </summary>
        public void RemoveFromCell(int i, ROAD_CELL_TYPE type)
        {
            if (i >= cells.Length || i < 0)
                return;

            if(isCellType(i, type))
                cells[i].type -= type;
        }

        /// <summary>
        /// EMPTY is compared for exact equality; any other type passes when all of its bits are
        /// present, while isCellContain below passes on any one.
        /// </summary>
        public bool isCellType(int i, ROAD_CELL_TYPE type)
        {
            if (type == ROAD_CELL_TYPE.EMPTY)
                return GetType(i) == type;

            return (GetType(i) & type) == type;
        }

        public bool isCellContain(int i, ROAD_CELL_TYPE type)
        {
            return (GetType(i) & type) != 0;
        }

        /// <summary>
        /// Manhattan distance, matching the four-way unit-cost moves: (1, 2) to (4, 0) gives 3 + 2
        /// = 5.
        /// </summary>
        private int heuristic(Point a, Point b)
        {
            int dx = Math.Abs(a.x - b.x);
            int dy = Math.Abs(a.y - b.y);
            return dx + dy;
        }

        private Point[] getNeighbours(Point p)
        {
            int count = 4;
            Point[] res = new Point[count];
            res[0] = new Point(p.x, p.y + 1);
            res[1] = new Point(p.x, p.y - 1);
            res[2] = new Point(p.x + 1, p.y);
            res[3] = new Point(p.x - 1, p.y);
            return res;
        }

        /// <summary>
        /// True when the cell can't be entered: it is outside the grid, lacks any bit of need, or
        /// holds any bit of block. With need ROAD, a cell typed ROAD | BUILDING is refused under
        /// the default block.
        /// </summary>
        bool isPassClose(Point p, ROAD_CELL_TYPE need, ROAD_CELL_TYPE block)
        {
            if (isOutOfRange(p))
                return true;
            ROAD_CELL_TYPE cellType = getCell(p).type;
            if ((~cellType & need) != 0)
                return true;
            if ((cellType & block) != 0)
                return true;
            return false;
        }

        bool isOutOfRange(Point p)
        {
            if (p.x < 0 || p.x >= wCount)
                return true;
            if (p.y < 0 || p.y >= hCount)
                return true;
            return false;
        }

        /// <summary>
        /// If no route avoids block, it searches again with block set to EMPTY, so only need limits
        /// movement. When that second search succeeds, the result is not the route but a two-entry
        /// list: a NaN/NaN marker, then the position of the first route cell carrying a block flag.
        /// Null means there is no route even with block ignored.
        /// </summary>
        public List<Vector2> FindPath(Vector2 _start, Vector2 _goal, ROAD_CELL_TYPE need = ROAD_CELL_TYPE.ROAD, ROAD_CELL_TYPE block = ROAD_CELL_TYPE.WALL | ROAD_CELL_TYPE.BUILDING)
        {
            Point start = new Point(PositionToIndex(_start));
            Point goal = new Point(PositionToIndex(_goal));
            List<Vector2> res = findPath(start, goal, need, block);
            if (res != null) return res;
            res = findPath(start, goal, need, ROAD_CELL_TYPE.EMPTY);
            if (res == null) return null;
            var danger_Res = new List<Vector2>(2);
            danger_Res.Add(new Vector2(float.NaN, float.NaN));
            danger_Res.Add(res[GetPathDangerIndex(res, block)]);
            return danger_Res;
        }

        /// <summary>
        /// Scans in path order and returns the index of the first position whose cell has any block
        /// flag, or -1 when none does.
        /// </summary>
        public int GetPathDangerIndex(List<Vector2> path, ROAD_CELL_TYPE block)
        {
            for (int i = 0; i < path.Count; i++)
            {
                var cell = getCell(new Point(PositionToIndex(path[i])));
                if ((cell.type & block) != 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Resetting every fullCost to int.MaxValue marks all cells unvisited for this run; the
        /// scores stay in cells after returning.
        /// </summary>
        private List<Vector2> findPath(Point start, Point goal, ROAD_CELL_TYPE need, ROAD_CELL_TYPE block)
        {
            foreach (var c in cells)
                c.fullCost = int.MaxValue;
            var open = new List<Point>();
            open.Add(start);
            var startCell = getCell(start);
            startCell.previous = Point.empty;
            startCell.cost = 0;
            startCell.fullCost = heuristic(start, goal);
            // A start equal to the goal yields a one-point path.
            if (Point.Compare(start, goal))
                return getPathForNode(goal);

            while (open.Count > 0)
            {
                // Re-sorts the whole open list each pass so the lowest fullCost comes out first.
                open.Sort((x, y) => getCell(x).fullCost - getCell(y).fullCost);

                Point currentPoint = open[0];
                open.RemoveAt(0);
                int cost = getCell(currentPoint).cost + 1;

                Point[] neighbours = getNeighbours(currentPoint);
                for (int i = 0; i < neighbours.Length; i++)
                {
                    var neighbourPoint = neighbours[i];
                    // The goal is accepted as soon as it is adjacent, before isPassClose runs, so
                    // its own type is never checked; the start's type isn't checked either.
                    if (Point.Compare(neighbourPoint, goal))
                    {
                        getCell(goal).previous = currentPoint;
                        return getPathForNode(goal);
                    }

                    if (isPassClose(neighbourPoint, need, block))
                        continue;

                    int openIndex = open.FindIndex(node => Point.Compare(node, neighbourPoint));
                    var newNode = getCell(neighbourPoint);
                    // An untouched cell gets its first cost, score and link. The fullCost test
                    // keeps cells already expanded from being reopened.
                    if (openIndex < 0 && newNode.fullCost == int.MaxValue)
                    {
                        open.Add(neighbourPoint);
                        newNode.cost = cost;
                        newNode.fullCost = cost + heuristic(neighbourPoint, goal);
                        newNode.previous = currentPoint;
                    }
                    else if (newNode.cost > cost)
                    {
                        // A shorter route to a known cell lowers fullCost by the saving, so the
                        // heuristic part stays. For example, cost 5 and fullCost 9 with a new cost
                        // of 3 gives fullCost 7.
                        newNode.fullCost -= newNode.cost - cost;
                        newNode.cost = cost;
                        newNode.previous = currentPoint;
                    }
                }
            }
            return null;
        }

        internal bool IsLeaf(int place_pos)
        {
            
            return false;

        }
        /// <summary>
        /// Goal (-2, -2) is never a neighbour of any cell inside the grid, so the search runs until
        /// the open list empties. Afterwards GetCost is finite only for cells reached from the
        /// start.
        /// </summary>
        public void MarkAllReachablePointFrom(int startPointIndex, ROAD_CELL_TYPE need = ROAD_CELL_TYPE.ROAD, ROAD_CELL_TYPE block = ROAD_CELL_TYPE.WALL | ROAD_CELL_TYPE.BUILDING)
        {
            Point start = FullIndexToPoint(startPointIndex);
            Point goal = new Point(-2,-2);
            findPath(start, goal, need, block);
        }

        /// <summary>
        /// Draws random slots from a shrinking pool of cell indexes, and each rejected index is
        /// overwritten by the last live slot. Returns the first drawn index whose cell has none of
        /// the block flags, or -1.
        /// </summary>
        public int getRandomFreePoint(ROAD_CELL_TYPE block)
        {
            int n = cells.Length;
            int[] arr = new int[n];
            for (int i = 0; i < n; i++)
                arr[i] = i;

            for (int i = 0; i < n; i++)
            {
                var ind = UnityEngine.Random.Range(0, n - i - 1);
                var res = arr[ind];
                if (!isCellContain(res, block))
                    return res;
                arr[ind] = arr[n - i - 1];
            }
            return -1;
        }

        /// <summary>
        /// Follows previous links from goal back to the Point.empty sentinel, then reverses, so the
        /// list runs from start to goal as cell-centre positions.
        /// </summary>
        List<Vector2> getPathForNode(Point goal)
        {
            var res = new List<Vector2>();
            var current = goal;
            while (!Point.Compare(current, Point.empty))
            {
                res.Add(PointToPosition(current));
                current = getCell(current).previous;
            }
            res.Reverse();
            return res;
        }

        /// <summary>
        /// Returns fractional grid coordinates (x along BC, y along AB). The grid corner is shift
        /// minus half of AB*hCount + BC*wCount, and the offset c from that corner is solved for c =
        /// x*BC + y*AB by elimination.
        /// </summary>
        public Vector2 PositionToIndex(Vector2 position)
        {
            var uab = BC;
            var vab = AB;
            var c = position - (shift - (AB * hCount + BC * wCount) / 2);

            // Dividing by a near-zero BC.x or AB.y would fail, so every vector's components are
            // swapped, which leaves the solution for x and y unchanged.
            if (Mathf.Abs(uab.x) <= float.Epsilon || Mathf.Abs(vab.y)<=float.Epsilon)
            {
                uab = new Vector2(uab.y, uab.x);
                vab = new Vector2(vab.y, vab.x);
                c = new Vector2(c.y, c.x);
            }

            // Example: with wCount 4, hCount 2, BC (1, 0), AB (0, 1) and shift (0, 0), the corner
            // is (-2, -1). Position (-0.5, -0.5) gives c (1.5, 0.5) and the result (1.5, 0.5),
            // which is cell (1, 0).
            var res = new Vector2();
            res.x = (c.x - vab.x * c.y / vab.y) / (uab.x - vab.x * uab.y / vab.y);
            res.y = (c.y - res.x * uab.y) / vab.y;
            return res;

        }

        public ROAD_CELL_TYPE PositionToCell(Vector2 position)
        {
            Vector2 res = PositionToIndex(position);
            return getCell(new Point(res)).type;
        }

        public int PositionToFullIndex(Vector2 position)
        {
            Point p = new Point(PositionToIndex(position));
            return p.x+wCount*p.y;
        }

        /// <summary>
        /// Gives the cell centre: the corner plus (x + 0.5) BC and (y + 0.5) AB. PositionToIndex
        /// maps it back to x + 0.5, y + 0.5, which truncates to the same cell.
        /// </summary>
        Vector2 PointToPosition(Point p)
        {
            return shift-(AB * (hCount / 2.0f - p.y-0.5f)+BC * (wCount / 2.0f - p.x-0.5f));
        }

        public Vector2 FullIndexToPosition(int i)
        {
            Point p = FullIndexToPoint(i);
            return PointToPosition(p);
        }

        /// <summary>
        /// Inverse of x + wCount*y: with wCount 4, index 9 gives (1, 2).
        /// </summary>
        Point FullIndexToPoint(int i)
        {
            return new Point(i % (wCount), i / (wCount));
        }


    }
}
