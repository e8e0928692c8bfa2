/*
 * Serializable work waypoint with an inspector flag and a runtime occupancy flag used when
 * assigning tasks.
 */
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work.Waypoint
{
    [System.Serializable]
    public class WorkWaypoint : AbstractWaypoint
    {
        [SerializeField]
        private bool _additional;

        /// <summary>
        /// Work waypoints never block paths and never replace existing connections.
        /// </summary>
        public override bool Blocker => false;
        public override bool ReplaceConnections => false;
        public bool Additional => _additional;
        /// <summary>
        /// Auto-property, so Unity does not serialize it; it is set by WorkerComponent when a task
        /// starts and cleared when the task ends.
        /// </summary>
        public bool Occupied { get; set; }
    }
}
