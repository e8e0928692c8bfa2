/*
 * Waypoint component that exposes work waypoints and picks the closest free one for a given runner
 * level object. The current state supplies the waypoints and way tags; with no state both
 * properties return null.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Waypoints;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Runner.Waypoint;
using Belmera.Game.Road;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;

namespace Belmera.Game.LevelObject.Components.Work.Waypoint
{
    public class WorkWaypointComponent :
        AbstractWaypointsComponent<WorkWaypointComponent, WorkWaypointComponentState, WorkWaypoint,
            WorkWaypointComponentEvent>
    {
        public IEnumerable<WorkWaypoint> Waypoints => CurrentState?.Waypoints;
        public override IReadOnlyCollection<string> PossibleWayTags => CurrentState?.PossibleWayTags;

        /// <summary>
        /// Returns null when this component is blocked (unless allowBlocked), has no state, the
        /// runner's waypoint component is blocked, or the object has no RunnerComponent. Otherwise
        /// returns a tuple whose Item1 may be null with Item2 float.MaxValue when no waypoint
        /// qualifies.
        /// </summary>
        public Tuple<WorkWaypoint, float> GetNearestFreeWaypointWithDistance(LevelObject forLevelObject, bool allowBlocked = false)
        {
            RunnerWaypointComponent runnerWaypointComponent = forLevelObject.GetComponent<RunnerWaypointComponent>();
            if ((!allowBlocked && Blocked) || CurrentState == null || runnerWaypointComponent.Blocked)
                return null;

            float distance = float.MaxValue;
            RunnerComponent runnerComponent = forLevelObject.GetComponent<RunnerComponent>();
            if (runnerComponent == null)
                return null;
            
            var runnerTags = runnerComponent.AvailableTags;
            WorkWaypoint result = null;
            foreach (WorkWaypoint waypoint in CurrentState.Waypoints)
            {
                // Skips waypoints already taken by a worker and those sharing no tag with the
                // runner.
                if (waypoint.Occupied || !waypoint.Tags.HasIntersection(runnerTags))
                    continue;

                Stack<IWaypoint> path = null;
                // Road distance from this waypoint to the runner's current waypoint; the filled
                // path is not used here.
                float foundDistance = SceneSingleton<Road.Road>.Instance.GetDistanceAndFillPath(waypoint,
                    runnerComponent.Waypoint, runnerTags, ref path, allowBlocked);

                // Ties keep the earlier waypoint: distances 5, 3, 3 select the second one.
                if (foundDistance >= distance)
                    continue;

                distance = foundDistance;
                result = waypoint;
            }

            return new Tuple<WorkWaypoint, float>(result, distance);
        }
    }
}
