// Stand-in for RAIN AI: a waypoint rig and its set, holding the waypoints and connections they are given.
using System.Collections.Generic;
using UnityEngine;

namespace RAIN.Navigation.Waypoints
{
    public class Waypoint
    {
        public Vector3 position;
    }

    public class WaypointSet
    {
        public enum WaypointSetType
        {
            Graph
        }

        public WaypointSetType SetType;
        public Color NetworkColor;
        public List<Waypoint> Waypoints = new List<Waypoint>();
        public List<(int from, int to, bool bidirectional)> Connections = new List<(int from, int to, bool bidirectional)>();

        public void AddWaypoint(Waypoint theWaypoint)
        {
            Waypoints.Add(theWaypoint);
        }

        public void AddConnection(int theFrom, int theTo, bool theBidirectional)
        {
            Connections.Add((theFrom, theTo, theBidirectional));
        }

        /// <summary>
        /// The graph is the waypoints and connections as held; nothing more is built.
        /// </summary>
        public void GenerateWaypointGraph()
        {
        }
    }

    public class WaypointRig : MonoBehaviour
    {
        public WaypointSet WaypointSet = new WaypointSet();

        /// <summary>
        /// The editor saves the set here; the stand-in keeps it in memory only.
        /// </summary>
        public void Serialize()
        {
        }
    }
}
