/*
 * Waypoint data tied to a level object. It turns a local offset into a world position on every
 * read, and holds tags, a tolerance radius, and two sets of other waypoints filled in from
 * outside: neighbours and waypoints in radius. LevelObject must be assigned before Position is
 * read. Subclasses decide whether the waypoint is a blocker and whether it replaces connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.Road;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Waypoints
{
    public abstract class AbstractWaypoint : IWaypoint
    {
        [SerializeField, CoreTag] private TagCollection _tags;
        [SerializeField, DraggablePoint] private Vector3 _relativePosition;
        /// <summary>
        /// The 0.1 to 10 limit is applied by the inspector only.
        /// </summary>
        [SerializeField, Range(0.1f, 10), Radius("_relativePosition")] private float _toleranceRadius;
        
        private LevelObject _levelObject;

        /// <summary>
        /// Hash sets mean that adding the same waypoint twice keeps a single entry.
        /// </summary>
        private readonly HashSet<IWaypoint> _neighbors = new HashSet<IWaypoint>();
        private readonly HashSet<IWaypoint> _replacedWaypoints = new HashSet<IWaypoint>();

        public bool Static => false;

        public abstract bool Blocker { get; }
        public abstract bool ReplaceConnections { get; }

        /// <summary>
        /// Example: offset (0,0,2) on an object rotated 90 degrees about Y and placed at (5,0,0)
        /// resolves to (2,0,0) + (5,0,0) = (7,0,0).
        /// </summary>
        public Vector3 Position => _levelObject.transform.rotation * _relativePosition + _levelObject.transform.position;

        public Vector3 RelativePosition => _relativePosition;

        public float ToleranceRadius => _toleranceRadius;

        public ITagCollection Tags => _tags;
        
        public IEnumerable<IWaypoint> Neighbors => _neighbors.AsEnumerable();

        public void AddNeighbors(IEnumerable<IWaypoint> neighbors)
        {
            _neighbors.UnionWith(neighbors);
        }
        
        public void RemoveNeighbors(IEnumerable<IWaypoint> neighbors)
        {
            _neighbors.ExceptWith(neighbors);
        }

        public void ClearNeighbors()
        {
            _neighbors.Clear();
        }

        /// <summary>
        /// Reads the same set that AddWaypointsInRadius fills and ClearWaypointsInRadius empties.
        /// </summary>
        public IEnumerable<IWaypoint> WaypointsInRadius => _replacedWaypoints.AsEnumerable();
        public void AddWaypointsInRadius(IEnumerable<IWaypoint> waypointsInRadius)
        {
            _replacedWaypoints.UnionWith(waypointsInRadius);
        }

        public bool HasWaypointsInRadius()
        {
            return _replacedWaypoints.Count > 0;
        }

        public void ClearWaypointsInRadius()
        {
            _replacedWaypoints.Clear();
        }

        /// <summary>
        /// Write-only; AbstractWaypointsComponent.Awake assigns it for every waypoint of every
        /// state.
        /// </summary>
        public LevelObject LevelObject
        {
            set => _levelObject = value;
        }
    }
}
