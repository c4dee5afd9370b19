using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class Point
    {
        private Vector3 const_position;
        public List<Point> childs;

        public int point_number;
        public int search_type;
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

        public void setDanger(bool b)
        {
            danger = b || super_danger;
        }
        public void setSuperDanger(bool b)
        {
            super_danger = b;
            danger = b || super_danger;
        }
        
    }

    /// <summary>
    /// the road graph: its child transforms are the points
    /// </summary>
    public class CWaypoins : MonoBehaviour
    {
        public static CWaypoins Instance { get; private set; }

        public Point getPoint(int number)
        {
            return null;
        }

        /// <summary>
        /// number of the point nearest to position
        /// </summary>
        public int getNearPoint(Vector3 position)
        {
            return 0;
        }

        /// <summary>
        /// the point has at most one neighbour; false for a number that is not a point
        /// </summary>
        public bool IsLeaf(int number)
        {
            return false;
        }

        /// <summary>
        /// marks search_type and search_parent of every point reachable from number
        /// </summary>
        public void MarkAllReachablePointFrom(int number)
        {
        }
    }
}
