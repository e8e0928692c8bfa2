/*
 * State data for waypoint components. Subclasses supply the waypoints; the base tag collection is
 * passed along with them when the Road is asked for a matching waypoint.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    public abstract class AbstractWaypointsComponentState<T> : BaseComponentState<AbstractWaypointsComponentStateType> where T : AbstractWaypoint
    {
        [SerializeField] private TagCollection _basePointTagCollection;
        
        public abstract IEnumerable<T> Waypoints { get; }
        public TagCollection BasePointTagCollection => _basePointTagCollection;
    }
}
