using System.Collections.Generic;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Road
{
    /// <summary>
    /// A point of the road graph. Links live on the points as neighbor sets; a moving point may
    /// replace the points within its radius while it stands on them.
    /// </summary>
    public interface IWaypoint
    {
        bool Static { get; }
        bool Blocker { get; }
        bool ReplaceConnections { get; }
        Vector3 Position { get; }
        float ToleranceRadius { get; }
        ITagCollection Tags { get; }
        IEnumerable<IWaypoint> Neighbors { get; }
        void AddNeighbors(IEnumerable<IWaypoint> neighbors);
        void RemoveNeighbors(IEnumerable<IWaypoint> neighbors);
        void ClearNeighbors();
        IEnumerable<IWaypoint> WaypointsInRadius { get; }
        void AddWaypointsInRadius(IEnumerable<IWaypoint> waypointsInRadius);
        bool HasWaypointsInRadius();
        void ClearWaypointsInRadius();
    }
}
