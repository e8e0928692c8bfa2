/*
 * Holds the waypoint state for object producers: the ordered waypoints that
 * ObjectProducerComponent spawns onto in list order, and the way tags the waypoint component
 * reports as possible.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint
{
    [System.Serializable]
    public class ObjectProducerWaypointComponentState : AbstractWaypointsComponentState<ObjectProducerWaypoint>
    {
        [SerializeField]
        private List<ObjectProducerWaypoint> _waypoints;

        [SerializeField]
        private TagCollection _possibleWayTags;

        public override IEnumerable<ObjectProducerWaypoint> Waypoints => _waypoints;

        public ITagCollection PossibleWayTags => _possibleWayTags;
    }
}
