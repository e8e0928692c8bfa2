/*
 * Serializable state holding a work waypoint list and the way tags these waypoints may use.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work.Waypoint
{
    [System.Serializable]
    public class WorkWaypointComponentState : AbstractWaypointsComponentState<WorkWaypoint>
    {
        [SerializeField]
        private List<WorkWaypoint> _waypoints;
        
        [SerializeField]
        private TagCollection _possibleWayTags;

        /// <summary>
        /// Read by WorkWaypointComponent to scan candidates and by the component's Waypoints
        /// property.
        /// </summary>
        public override IEnumerable<WorkWaypoint> Waypoints => _waypoints;
        /// <summary>
        /// Returned through WorkWaypointComponent.PossibleWayTags.
        /// </summary>
        public ITagCollection PossibleWayTags => _possibleWayTags;
    }
}
