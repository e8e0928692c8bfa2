/*
 * Waypoint component for runners; it exposes its state's single waypoint, and its possible way
 * tags come from RunnerComponent's static AvailableTags, not from the state.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner.Waypoint
{
    [DisallowMultipleComponent]
    public class RunnerWaypointComponent :
        AbstractWaypointsComponent<RunnerWaypointComponent, RunnerWaypointComponentState, RunnerWaypoint,
            RunnerWaypointComponentEvent>
    {
        public RunnerWaypoint Waypoint => CurrentState?.Waypoint;

        public override IReadOnlyCollection<string> PossibleWayTags => RunnerComponent.AvailableTags;
    }
}
