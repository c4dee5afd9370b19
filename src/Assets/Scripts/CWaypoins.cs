/*
 * Builds an undirected road graph from the child transforms of a scene object and a serialized
 * list of index links, then finds routes over it with a breadth-first search. Each Point keeps its
 * neighbours, a danger state and two search fields. Every search resets those fields on all
 * points, so a route must be read before the next search runs. getPath runs the search from its
 * start and then follows search_parent back from the target. Lookups work only after Awake has
 * filled the list, and Instance holds the last component whose Awake ran.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class Point
    {
        private Vector3 const_position;
        public List<Point> childs;

        public int point_number;
        /// <summary>
        /// 0 means not reached; otherwise it is one more than the number of steps from the search
        /// start.
        /// </summary>
        public int search_type;
        /// <summary>
        /// the point one step closer to the search start; null for the start and for unreached
        /// points
        /// </summary>
        public Point search_parent;

        private bool danger;
        private bool super_danger;

        public Point()
        {
            const_position = new Vector3(0, 0, 0);
            point_number = 0;
            danger = false;
            super_danger = false;
            search_type = 0;
            search_parent = null;
            childs = new List<Point>();
        }

        public Point(Vector3 pos, int number)
        {
            const_position = pos;
            point_number = number;
            danger = false;
            super_danger = false;
            search_type = 0;
            search_parent = null;
            childs = new List<Point>();
        }

        public Vector3 position
        {
            get { return const_position; }
            set { const_position = value; }
        }

        /// <summary>
        /// true for zero or one neighbour, so a point with no neighbours counts as well as a dead
        /// end
        /// </summary>
        public bool isListNode()
        {
            if (childs.Count > 1)
                return false;
            else
                return true;
        }

        public bool isDanger()
        {
            return danger || super_danger;
        }

        /// <summary>
        /// while super danger is set, setDanger(false) leaves danger true
        /// </summary>
        public void setDanger(bool b)
        {
            danger = b || super_danger;
        }
        public void setSuperDanger(bool b)
        {
            // clearing super danger also clears plain danger
            super_danger = b;
            danger = b || super_danger;
        }
        
    }

    // the road graph: its child transforms are the points (point_number = child index), joined both ways by the links
    public class CWaypoins : MonoBehaviour
    {
        [System.Serializable]
        public struct Link
        {
            public int from;
            public int to;
        }

        public List<Link> links;

        private List<Point> points = new List<Point>();

        public static CWaypoins Instance { get; private set; }

        void Awake()
        {
            Instance = this;
            for (int i = 0; i < transform.childCount; i++)
                points.Add(new Point(transform.GetChild(i).position, i));
            // a link listed twice adds each neighbour twice, and an index outside the children
            // throws
            foreach (var link in links)
            {
                points[link.from].childs.Add(points[link.to]);
                points[link.to].childs.Add(points[link.from]);
            }
        }

        public Point getPoint(int number)
        {
            // a bad number gives null instead of an exception
            return number >= 0 && number < points.Count ? points[number] : null;
        }

        // number of the point nearest to position
        public int getNearPoint(Vector3 position)
        {
            int near = 0;
            for (int i = 1; i < points.Count; i++)
                if (Vector2.Distance(points[i].position, position) < Vector2.Distance(points[near].position, position))
                    near = i;
            return near;
        }

        // the point has at most one neighbour; false for a number that is not a point
        public bool IsLeaf(int number)
        {
            Point p = getPoint(number);
            return p != null && p.isListNode();
        }

        // breadth first from number: search_type (steps + 1) and search_parent on every point a worker can reach, 0 on the rest;
        // a point in danger is reached but not passed
        public void MarkAllReachablePointFrom(int number)
        {
            foreach (var p in points)
            {
                p.search_type = 0;
                p.search_parent = null;
            }
            Point start = getPoint(number);
            if (start == null)
                return;
            start.search_type = 1;
            var queue = new Queue<Point>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                Point p = queue.Dequeue();
                // the start is expanded even when in danger; any other danger point keeps its mark
                // and parent, so it can end a road but not lie inside one
                if (p.isDanger() && p != start)
                    continue;
                foreach (var child in p.childs)
                    if (child.search_type == 0)
                    {
                        child.search_type = p.search_type + 1;
                        child.search_parent = p;
                        queue.Enqueue(child);
                    }
            }
        }

        // the points of the road from one point to another, both included; null when it cannot be reached
        public List<Point> getPath(int from, int to)
        {
            MarkAllReachablePointFrom(from);
            Point p = getPoint(to);
            // an invalid from leaves every search_type at 0, so this returns null
            if (p == null || p.search_type == 0)
                return null;
            var path = new List<Point>();
            for (; p != null; p = p.search_parent)
                path.Insert(0, p);
            return path;
        }
    }
}
