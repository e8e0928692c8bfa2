/*
 * Road component whose state holds RoadBlockerWaypoint entries, each reporting itself as a
 * blocker.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.Road;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.RoadBlocker
{
    /// <summary>
    /// Компонент блокирующий клетку.
    /// </summary>
    [DisallowMultipleComponent]
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class RoadBlockerComponent : AbstractWaypointsComponent<RoadBlockerComponent, RoadBlockerComponentState, RoadBlockerWaypoint, RoadBlockerComponentEvent>
    {
        [SerializeField]
        private TagCollection _possibleWayTags;
        /// <summary>
        /// The allowed way tags are read straight from the serialized tag collection set in the
        /// inspector.
        /// </summary>
        public override IReadOnlyCollection<string> PossibleWayTags => _possibleWayTags;
    }
}
