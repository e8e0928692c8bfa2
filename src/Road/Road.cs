/*
 * Keeps the road as a graph of waypoints linked through their Neighbors sets and answers path
 * queries over it. Static points join with the links they already carry. Other points are spliced
 * in by FillBestMatchingPoints and AddWaypointAfterBestMatchingPointsFound: they either merge with
 * matching points inside their tolerance radius or get wired to the ends of the nearest segment,
 * and RemoveWaypoint undoes the splice. GetDistanceAndFillPath runs Dijkstra over mutual,
 * tag-matched links and backs HasPath and the waypoint pickers. Both stages work on shared scratch
 * collections, so a fill must be used before the next one, and each search overwrites the
 * distances the editor overlay shows.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Road
{
    public class Road : SceneSingleton<Road>
    {
        /// <summary>
        /// Cost given to a step onto a blocker, in place of the summed distance. It is below
        /// float.MaxValue, so a route that ends on a blocker still counts as found by HasPath.
        /// </summary>
        private const float BlockerDistance = 3.4028233e+32f;

        /// <summary>
        /// Holds the points that queries scan; Dijkstra walks Neighbors, not this set. Points
        /// merged into a ReplaceConnections mover leave this set until the mover is removed.
        /// </summary>
        private HashSet<IWaypoint> _waypoints;
        private IEventManager _eventManager;

        /// <summary>
        /// Scratch state of the last GetDistanceAndFillPath run: best known distance per point,
        /// points already expanded, and the predecessor used to rebuild the path.
        /// </summary>
        private Dictionary<IWaypoint, float> _dijkstraDistances;
        private HashSet<IWaypoint> _dijkstraVisitedPoints;
        private Dictionary<IWaypoint, IWaypoint> _dijkstraPointOrigin;

        /// <summary>
        /// Output of FillBestMatchingPoints: the points to merge with, or one or two segment ends
        /// to attach to. After a fill at most one of the two sets is non-empty.
        /// </summary>
        private HashSet<IWaypoint> _bestMatchingPointsInRadius;
        private HashSet<IWaypoint> _bestMatchingPointsOutOfRadius;

        protected override void Init()
        {
            _waypoints = new HashSet<IWaypoint>();

            // An event manager injected through InitFromTest is kept; otherwise the scene's
            // EventManager is used.
            if (_eventManager == null)
            {
                _eventManager = EventManager.Instance;
            }

            _dijkstraDistances = new Dictionary<IWaypoint, float>();
            _dijkstraVisitedPoints = new HashSet<IWaypoint>();
            _dijkstraPointOrigin = new Dictionary<IWaypoint, IWaypoint>();

            _bestMatchingPointsInRadius = new HashSet<IWaypoint>();
            _bestMatchingPointsOutOfRadius = new HashSet<IWaypoint>();
        }

        /// <summary>
        /// Fills the two result sets for waypoint from the candidates in fromWaypoints. A merge
        /// candidate must differ from the waypoint, share a tag with it, replace connections and
        /// lie strictly inside its ToleranceRadius. For example, with a radius of 0.1 a point 0.05
        /// away merges and a point 0.1 away does not.
        /// </summary>
        private void FillBestMatchingPoints(IWaypoint waypoint, IEnumerable<IWaypoint> fromWaypoints)
        {
            _bestMatchingPointsInRadius.Clear();
            _bestMatchingPointsOutOfRadius.Clear();

            foreach (var point in fromWaypoints)
            {
                if (point == waypoint)
                {
                    continue;
                }

                if (waypoint.Tags.HasIntersection(point.Tags)
                    && point.ReplaceConnections
                    && Vector3.Distance(waypoint.Position, point.Position) < waypoint.ToleranceRadius)
                {
                    _bestMatchingPointsInRadius.Add(point);
                }
            }

            // Merging wins over attaching to a segment, so the segment search runs only when
            // nothing lies inside the radius.
            if (_bestMatchingPointsInRadius.Count > 0)
            {
                return;
            }

            // The nearest segment wins; the strict comparison keeps the first segment found when
            // distances tie.
            var minDist = float.MaxValue;
            var bestProjectedPoint = Vector3.zero;
            IWaypoint point1 = null;
            IWaypoint point2 = null;

            foreach (var point in fromWaypoints)
            {
                if (waypoint == point || !point.ReplaceConnections)
                {
                    continue;
                }

                if (!waypoint.Tags.HasIntersection(point.Tags))
                {
                    continue;
                }

                // A segment is every neighbor link from a candidate point. Each segment is
                // therefore scanned once from each end, and both scans project to the same point.
                // A link to the mover is no segment; a spliced mover stands in for the link it cut,
                // so that segment is seen through it, to the mover's other neighbors.
                foreach (var otherPoint in waypoint.HasWaypointsInRadius() ? point.Neighbors : point.Neighbors.Concat(waypoint.Neighbors))
                {
                    if (!otherPoint.ReplaceConnections || otherPoint == waypoint || otherPoint == point)
                    {
                        continue;
                    }

                    if (!waypoint.Tags.HasIntersection(otherPoint.Tags))
                    {
                        continue;
                    }

                    // Example: for a segment from (0,0,0) to (10,0,0) and a mover at (4,1,0), the
                    // projection is (4,0,0) and the distance is 1.
                    var projectedPoint = GeometryUtils.ProjectPointOnLineSegment(
                        point.Position,
                        otherPoint.Position,
                        waypoint.Position);
                    var dist = Vector3.Distance(projectedPoint, waypoint.Position);

                    if (dist < minDist)
                    {
                        minDist = dist;
                        bestProjectedPoint = projectedPoint;
                        point1 = point;
                        point2 = otherPoint;
                    }
                }
            }

            // No tagged segment was found, so both result sets stay empty and the mover is left
            // unlinked.
            if (point1 == null)
            {
                return;
            }

            // When the nearest spot is an end itself, only that end is kept, so the mover hangs
            // off it instead of cutting the segment. Unity's Vector3 equality is approximate, so a
            // near hit also counts.
            if (bestProjectedPoint == point1.Position)
            {
                point2 = null;
            }
            else if (bestProjectedPoint == point2.Position)
            {
                point1 = null;
            }

            // Adding the nulled end and then removing null leaves one or two points in the set.
            _bestMatchingPointsOutOfRadius.Add(point1);
            _bestMatchingPointsOutOfRadius.Add(point2);
            _bestMatchingPointsOutOfRadius.Remove(null);
        }

        public bool WaypointIsOnRoad(IWaypoint waypoint)
        {
            return _waypoints.Contains(waypoint);
        }

        /// <summary>
        /// Registers a point and, if it is not static, splices it against every point on the road.
        /// Static points keep the links they carry. WaypointAdded is dispatched in both cases
        /// whenever an event manager exists.
        /// </summary>
        public void AddWaypoint(IWaypoint waypoint)
        {
            _waypoints.Add(waypoint);

            if (!waypoint.Static)
            {
                FillBestMatchingPoints(waypoint, _waypoints);

                AddWaypointAfterBestMatchingPointsFound(waypoint);
            }

            if (_eventManager == null)
            {
                return;
            }

            _eventManager.DispatchEvent(new WaypointEvent(WaypointEventType.WaypointAdded, waypoint));
        }

        /// <summary>
        /// Applies the last FillBestMatchingPoints result to waypoint, so the sets must not be
        /// refilled in between. A merge takes over the links of the merged points; a segment match
        /// links the waypoint to one or two ends.
        /// </summary>
        private void AddWaypointAfterBestMatchingPointsFound(IWaypoint waypoint)
        {
            if (_bestMatchingPointsInRadius.Count > 0)
            {
                // The waypoint takes the union of all merged points' neighbors, which can include
                // the merged points themselves; those are dropped again below.
                foreach (var point in _bestMatchingPointsInRadius)
                {
                    waypoint.AddNeighbors(point.Neighbors);
                }

                // Outside neighbors link back to the waypoint. With ReplaceConnections they also
                // drop their links to the merged points, while the merged points keep their own
                // lists, which RemoveWaypoint relies on to restore them.
                foreach (var point in waypoint.Neighbors)
                {
                    if (_bestMatchingPointsInRadius.Contains(point))
                    {
                        continue;
                    }

                    point.AddNeighbors(waypoint.Yield());

                    if (waypoint.ReplaceConnections)
                    {
                        point.RemoveNeighbors(_bestMatchingPointsInRadius);
                    }
                }

                waypoint.RemoveNeighbors(_bestMatchingPointsInRadius);
                // Records the merge set so that UpdateWaypoint can compare against it and
                // RemoveWaypoint can restore it.
                waypoint.AddWaypointsInRadius(_bestMatchingPointsInRadius);

                // With ReplaceConnections the merged points leave _waypoints, so queries find only
                // the mover. Otherwise both stay, and the mover joins as an extra node.
                if (waypoint.ReplaceConnections)
                {
                    _waypoints.ExceptWith(_bestMatchingPointsInRadius);
                }
            }
            else if (_bestMatchingPointsOutOfRadius.Count > 0)
            {
                // This set holds one or two points; First and Last differ only when it holds two.
                var waypoint1 = _bestMatchingPointsOutOfRadius.First();
                var waypoint2 = _bestMatchingPointsOutOfRadius.Count > 1 ? _bestMatchingPointsOutOfRadius.Last() : null;

                waypoint1.AddNeighbors(waypoint.Yield());
                waypoint.AddNeighbors(waypoint1.Yield());
                // With a single end, the waypoint becomes a spur hanging off that point.
                if (waypoint2 == null)
                {
                    return;
                }

                waypoint2.AddNeighbors(waypoint.Yield());
                waypoint.AddNeighbors(waypoint2.Yield());
                // Without ReplaceConnections the original segment link stays, and the waypoint
                // becomes an added route beside it.
                if (!waypoint.ReplaceConnections)
                {
                    return;
                }

                // With ReplaceConnections the two ends stop linking each other. Example: for A at
                // (0,0,0), B at (10,0,0) and a mover at (4,1,0), the result is A–mover–B, with the
                // direct A–B link cut.
                var neighborsToRemove1 = new HashSet<IWaypoint> { waypoint2 };
                var neighborsToRemove2 = new HashSet<IWaypoint> { waypoint1 };

                // A point linked to both ends, such as another mover already spliced into the same
                // segment, keeps the nearer end, loses the farther one and gets linked to the new
                // waypoint.
                foreach (var point in waypoint1.Neighbors)
                {
                    if (!point.Neighbors.Contains(waypoint2) || point == waypoint)
                    {
                        continue;
                    }

                    if (Vector3.Distance(point.Position, waypoint1.Position) <
                        Vector3.Distance(point.Position, waypoint2.Position))
                    {
                        neighborsToRemove2.Add(point);
                        point.RemoveNeighbors(waypoint2.Yield());
                    }
                    else
                    {
                        neighborsToRemove1.Add(point);
                        point.RemoveNeighbors(waypoint1.Yield());
                    }

                    point.AddNeighbors(waypoint.Yield());
                }

                // The ends' own sets are trimmed only after the loop, and through a list, so
                // waypoint1.Neighbors is not changed while it is being enumerated.
                waypoint1.RemoveNeighbors(waypoint1.Neighbors.Where(neighbor => neighborsToRemove1.Contains(neighbor))
                    .ToList());
                waypoint2.RemoveNeighbors(waypoint2.Neighbors.Where(neighbor => neighborsToRemove2.Contains(neighbor))
                    .ToList());
            }
        }

        /// <summary>
        /// Re-evaluates a moving point against its own current neighbors and the points it merged
        /// with only, not the whole road. Nothing is rebuilt when it still matches the same merge
        /// set or the same segment ends. WaypointAdded fires again after a rebuild.
        /// </summary>
        public void UpdateWaypoint(IWaypoint waypoint)
        {
            if (waypoint.Static)
            {
                return;
            }

            // The candidates are the current neighbors plus the merge set, so a mover can only
            // slide onto an adjacent segment or step out of its merge. The result sets are filled
            // here, before RemoveWaypoint clears the neighbors; RemoveWaypoint does not touch
            // them, so they survive for the rebuild below.
            FillBestMatchingPoints(waypoint, waypoint.Neighbors.Concat(waypoint.WaypointsInRadius));

            // An unchanged, non-empty merge set means there is nothing to rebuild; a changed merge
            // set falls through to the rebuild.
            if (_bestMatchingPointsInRadius.Count > 0 &&
                _bestMatchingPointsInRadius.SetEquals(waypoint.WaypointsInRadius))
            {
                return;
            }

            // Both are null when the waypoint has no neighbors.
            var waypoint1 = waypoint.Neighbors.FirstOrDefault();
            var waypoint2 = waypoint.Neighbors.LastOrDefault();

            // After a merge match this set is empty, so the segment comparison is skipped.
            if (_bestMatchingPointsOutOfRadius.Count > 0)
            {
                var waypoint3 = _bestMatchingPointsOutOfRadius.First();
                var waypoint4 = _bestMatchingPointsOutOfRadius.Count > 1 ? _bestMatchingPointsOutOfRadius.Last() : waypoint3;

                // Same segment in either order. For a single end point, waypoint4 is that point too,
                // so it matches a neighbor set with that single entry, where First equals Last.
                if (waypoint3 == waypoint1 && waypoint4 == waypoint2 ||
                    waypoint3 == waypoint2 && waypoint4 == waypoint1
                )
                {
                    return;
                }
            }

            // RemoveWaypoint also takes the point out of _waypoints, so it is added back here. It
            // also dispatches WaypointRemoved before WaypointAdded.
            RemoveWaypoint(waypoint);
            _waypoints.Add(waypoint);
            // When neither result set was filled, this adds nothing, and the point stays on the
            // road with no links.
            AddWaypointAfterBestMatchingPointsFound(waypoint);

            if (_eventManager == null)
            {
                return;
            }

            _eventManager.DispatchEvent(new WaypointEvent(WaypointEventType.WaypointAdded, waypoint));
        }

        /// <summary>
        /// Takes a point off the road and restores the links around it. A merged mover with
        /// ReplaceConnections gives the merged points back; a point without merges that has
        /// ReplaceConnections bridges its neighbors to each other. The point ends with empty
        /// neighbor and merge sets.
        /// </summary>
        public void RemoveWaypoint(IWaypoint waypoint)
        {
            if (_waypoints.Contains(waypoint))
            {
                _waypoints.Remove(waypoint);
            }

            if (waypoint.HasWaypointsInRadius())
            {
                if (waypoint.ReplaceConnections)
                {
                    // The merged points kept their own neighbor lists, so only the one-way link
                    // back from each neighbor needs restoring.
                    foreach (var point in waypoint.WaypointsInRadius)
                    {
                        foreach (var neighbor in point.Neighbors)
                        {
                            neighbor.AddNeighbors(point.Yield());
                        }
                    }

                    _waypoints.UnionWith(waypoint.WaypointsInRadius);
                }
            }
            else if (waypoint.ReplaceConnections)
            {
                // Every pair of neighbors gets linked unless the two are already mutually linked
                // or both lack ReplaceConnections. Example: removing a mover spliced between A and
                // B restores A–B; with three neighbors, all three pairs get linked.
                foreach (var point1 in waypoint.Neighbors)
                {
                    foreach (var point2 in waypoint.Neighbors)
                    {
                        if (point1 == point2 || (!point1.ReplaceConnections && !point2.ReplaceConnections)
                                             || point1.Neighbors.Contains(point2) && point2.Neighbors.Contains(point1)
                        )
                        {
                            continue;
                        }

                        point1.AddNeighbors(point2.Yield());
                        point2.AddNeighbors(point1.Yield());
                    }
                }
            }

            // Unlinking happens after the bridging so that the neighbor list is still intact
            // above.
            foreach (var neighbor in waypoint.Neighbors)
            {
                neighbor.RemoveNeighbors(waypoint.Yield());
            }

            waypoint.ClearNeighbors();
            waypoint.ClearWaypointsInRadius();

            if (_eventManager == null)
            {
                return;
            }

            _eventManager.DispatchEvent(new WaypointEvent(WaypointEventType.WaypointRemoved, waypoint));
        }

        /// <summary>
        /// Scans _waypoints linearly for the closest point, optionally limited to points sharing a
        /// tag with withTags. Ties keep the first point found, and an empty road gives null.
        /// </summary>
        public IWaypoint GetNearestWaypoint(Vector3 fromPosition, IReadOnlyCollection<string> withTags = null)
        {
            var minDist = float.MaxValue;
            IWaypoint closestPoint = null;
            try
            {
                foreach (var point in _waypoints)
                {
                    var dist = Vector3.Distance(fromPosition, point.Position);

                    if (!(dist < minDist) || withTags != null && !point.Tags.HasIntersection(withTags))
                    {
                        continue;
                    }

                    minDist = dist;
                    closestPoint = point;
                }
            }
            catch (System.Exception)
            {
                //ignore
            }

            // An exception during the scan is swallowed, and the best point found before it, or
            // null, is returned.
            return closestPoint;
        }

        /// <summary>
        /// Picks at random until it finds an open, reachable point, and every try runs a full path
        /// search. It gives null when no such point exists, or when _waypoints is empty.
        /// </summary>
        public IWaypoint GetRandomWaypoint(IWaypoint startPoint, IReadOnlyCollection<string> withTags)
        {
            if (startPoint == null)
            {
                return null;
            }

            // This check ensures that a valid pick exists, so the loop below can end. A null
            // withTags makes every HasPath false, so the method then returns null.
            if (!_waypoints.Any(point => point.ReplaceConnections && !point.Blocker && HasPath(startPoint, point, withTags)))
            {
                return null;
            }

            IWaypoint targetPoint = null;
            while (targetPoint == null || !targetPoint.ReplaceConnections || targetPoint.Blocker ||
                   !HasPath(startPoint, targetPoint, withTags))
            {
                // Range with int bounds excludes the upper bound, so the index is always valid;
                // ElementAt walks the set on each try.
                targetPoint = _waypoints.ElementAt(UnityEngine.Random.Range(0, _waypoints.Count));
            }

            return targetPoint;
        }

        /// <summary>
        /// Returns the reachable non-blocker point carrying any of targetPointTags that has the
        /// shortest route from startPoint, walking only through points tagged with restrictWayTo.
        /// Each candidate costs a full Dijkstra run, and null comes back when none is reachable.
        /// </summary>
        public IWaypoint GetWaypointContainingTags(IWaypoint startPoint, IReadOnlyCollection<string> restrictWayTo,
            IReadOnlyCollection<string> targetPointTags, bool allowBlocked = false)
        {
            if (startPoint == null)
            {
                return null;
            }

            var minDistance = float.MaxValue;
            IWaypoint targetPoint = null;
            Stack<IWaypoint> path = null;
            foreach (var point in _waypoints)
            {
                if (point.Blocker || !point.Tags.HasIntersection(targetPointTags))
                {
                    continue;
                }

                // path stays null, so GetDistanceAndFillPath returns before building a path and
                // only the distance is used. An unreachable point gives float.MaxValue, which
                // never passes the strict comparison.
                var currDistance = GetDistanceAndFillPath(startPoint, point, restrictWayTo, ref path, allowBlocked);
                if (!(currDistance < minDistance))
                {
                    continue;
                }

                minDistance = currDistance;
                targetPoint = point;
            }

            return targetPoint;
        }

        /// <summary>
        /// True when the search reaches endPoint. Blockers are avoided along the way, but a blocker
        /// endPoint still counts, because BlockerDistance is below float.MaxValue.
        /// </summary>
        public bool HasPath(IWaypoint startPoint, IWaypoint endPoint, IReadOnlyCollection<string> withTags)
        {
            Stack<IWaypoint> dummyPath = null;
            return GetDistanceAndFillPath(startPoint, endPoint, withTags, ref dummyPath) < float.MaxValue;
        }

        /// <summary>
        /// Runs a Dijkstra search from startPoint and returns the route length to endPoint, or
        /// float.MaxValue when endPoint is unreachable or any argument is null. When pathToFill is
        /// non-null, it is cleared and filled so that popping gives startPoint first and endPoint
        /// last. The shared scratch collections are reset on each call, so calls must not overlap.
        /// </summary>
        public float GetDistanceAndFillPath(IWaypoint startPoint, IWaypoint endPoint, IReadOnlyCollection<string> withTags,
            ref Stack<IWaypoint> pathToFill, bool allowBlocked = false)
        {
            if (startPoint == null || endPoint == null || withTags == null)
            {
                return float.MaxValue;
            }

            _dijkstraDistances.Clear();
            _dijkstraVisitedPoints.Clear();
            _dijkstraPointOrigin.Clear();

            // The start needs no matching tag; only the points stepped onto are filtered.
            _dijkstraDistances.Add(startPoint, 0);
            var closestPoint = startPoint;

            while (closestPoint != null)
            {
                foreach (var point in closestPoint.Neighbors)
                {
                    if (point == null)
                    {
                        continue;
                    }

                    // A neighbor is skipped when it is already expanded, shares no tag with
                    // withTags, is a blocker other than endPoint without allowBlocked, lacks
                    // ReplaceConnections and is not endPoint, or does not list closestPoint back.
                    // The last rule applies to endPoint too, so only mutual links are walked.
                    if (_dijkstraVisitedPoints.Contains(point) ||
                        !point.Tags.HasIntersection(withTags) ||
                        (!allowBlocked && point.Blocker && point != endPoint) ||
                        (!point.ReplaceConnections && point != endPoint || !point.Neighbors.Contains(closestPoint))
                    )
                    {
                        continue;
                    }

                    try
                    {
                        // Stepping onto a blocker sets its cost to BlockerDistance instead of
                        // adding to the running total.
                        var currDistance = point.Blocker
                            ? BlockerDistance
                            : Vector3.Distance(closestPoint.Position, point.Position) +
                              _dijkstraDistances[closestPoint];
                        if (!_dijkstraDistances.ContainsKey(point))
                        {
                            _dijkstraDistances.Add(point, currDistance);
                            _dijkstraPointOrigin.Add(point, closestPoint);
                        }
                        else if (currDistance < _dijkstraDistances[point])
                        {
                            _dijkstraDistances[point] = currDistance;
                            _dijkstraPointOrigin[point] = closestPoint;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // A failure on one neighbor is logged in debug builds, and the search goes
                        // on with the next neighbor.
                        if (Debug.isDebugBuild)
                        {
                            Debug.LogWarning(e.Message);
                        }
                    }
                }

                _dijkstraVisitedPoints.Add(closestPoint);
                closestPoint = null;

                // Picks the unexpanded point with the smallest distance, skipping any point
                // already farther than endPoint's best, so the search stops once nothing can
                // improve the route. A null pick ends the loop.
                foreach (var point in _dijkstraDistances.Keys)
                {
                    if (_dijkstraVisitedPoints.Contains(point) ||
                        _dijkstraDistances.ContainsKey(endPoint) &&
                        _dijkstraDistances[point] > _dijkstraDistances[endPoint])
                    {
                        continue;
                    }

                    if (closestPoint == null || _dijkstraDistances[point] < _dijkstraDistances[closestPoint])
                    {
                        closestPoint = point;
                    }
                }
            }

            if (!_dijkstraDistances.ContainsKey(endPoint))
            {
                return float.MaxValue;
            }

            // When the start is not the end, sits on the segment between endPoint and its
            // predecessor, and that predecessor is one of the start's neighbors, the route is
            // shortened to the straight hop from start to end. The 0.1 tolerance matches
            // WaypointObject's ToleranceRadius.
            var isBlockerIntersectingEndPoint = startPoint != endPoint &&
                                                startPoint.Neighbors.Contains(_dijkstraPointOrigin[endPoint]);
            // The startPoint != endPoint guard comes first because the start has no predecessor
            // entry. Example: with A at (0,0,0), endPoint E at (10,0,0), the route start–A–E and
            // the start at (4,0,0) linked to A, the distance 4 + 10 = 14 becomes 6 and the path
            // becomes start–E.
            if (isBlockerIntersectingEndPoint)
            {
                var projectedPoint = GeometryUtils.ProjectPointOnLineSegment(_dijkstraPointOrigin[endPoint].Position,
                    endPoint.Position, startPoint.Position);
                var distanceToBlockParallelSegment = Vector3.Distance(projectedPoint, startPoint.Position);
                if (distanceToBlockParallelSegment < 0.1f)
                {
                    _dijkstraDistances[endPoint] = Vector3.Distance(startPoint.Position, endPoint.Position);
                    _dijkstraPointOrigin[endPoint] = startPoint;
                }
            }

            // Without a stack to fill, only the distance is returned.
            if (pathToFill == null)
            {
                return _dijkstraDistances[endPoint];
            }

            pathToFill.Clear();
            pathToFill.Push(endPoint);
            closestPoint = endPoint;
            // Follows predecessors back from endPoint; when startPoint equals endPoint, the path
            // holds just that point.
            while (closestPoint != startPoint)
            {
                closestPoint = _dijkstraPointOrigin[closestPoint];
                pathToFill.Push(closestPoint);
            }

            return _dijkstraDistances[endPoint];
        }

        /// <summary>
        /// Injects the event manager first so that it is in place before the parameterless
        /// InitFromTest runs.
        /// </summary>
        public void InitFromTest(IEventManager eventManager)
        {
            _eventManager = eventManager;
            InitFromTest();
        }

        #region DEBUG

        /// <summary>
        /// Editor-only overlay. Pressing R opens the tag menu with the first tag selected, and
        /// while the menu is open every point reached by the last search is labelled with its
        /// Dijkstra distance.
        /// </summary>
        private void OnGUI()
        {
            if (!Application.isEditor)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                _debugMenuShow = true;
                _debugSelectedTagId = 0;
            }

            if (!_debugMenuShow)
            {
                return;
            }

            _debugMenuRect =
                GUILayout.Window(1001, _debugMenuRect, DrawDebugMenu, "Road debug");

            var style = new GUIStyle
            {
                fontStyle = FontStyle.Bold,
                fontSize = 18,
                normal =
                {
                    textColor = Color.red,
                },
            };

            var styleOut = new GUIStyle
            {
                fontStyle = FontStyle.Bold,
                fontSize = 18,
                normal =
                {
                    textColor = Color.black,
                },
            };

            foreach (var dijkstraPoint in _dijkstraDistances.Keys)
            {
                // Screen y grows upward while GUI y grows downward, so the label row is flipped
                // with Screen.height.
                var position = Camera.main.WorldToScreenPoint(dijkstraPoint.Position);
                GUIExtend.LabelOutlined(
                    new Rect(position.x, Screen.height - position.y, 100, 100),
                    _dijkstraDistances[dijkstraPoint].ToString(), style, styleOut);
            }
        }

        /// <summary>
        /// Starts 100 pixels wide at the top right; GUILayout.Window sizes the height to fit its
        /// content.
        /// </summary>
        private Rect _debugMenuRect = new Rect(Screen.width - 100, 0, 100, 0);
        private bool _debugMenuShow;
        private int _debugSelectedTagId;
        private List<string> _debugAllTags;

        /// <summary>
        /// Rebuilds the tag list from all road points on each draw and shows it as a one-column
        /// selection grid; the chosen index drives the gizmos below.
        /// </summary>
        private void DrawDebugMenu(int id)
        {
            if (_debugAllTags == null)
            {
                _debugAllTags = new List<string>();
            }

            _debugAllTags.Clear();

            foreach (var waypoint in _waypoints)
            {
                _debugAllTags = waypoint.Tags.GetUnion(_debugAllTags).ToList();
            }

            _debugSelectedTagId = GUILayout.SelectionGrid(_debugSelectedTagId,
                _debugAllTags.ToArray(), 1);

            if (GUILayout.Button("Close"))
            {
                _debugMenuShow = false;
            }
        }

        /// <summary>
        /// In play mode with the menu open, draws every point carrying the selected tag, colored by
        /// its type, and its links to neighbors sharing that tag. A mutual link is drawn once from
        /// each end.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (!_debugMenuShow)
            {
                return;
            }

            // The index is checked because the tag list is rebuilt on each draw and can shrink.
            if (_debugAllTags == null || _debugSelectedTagId < 0 || _debugSelectedTagId >= _debugAllTags.Count)
            {
                return;
            }

            var tag = _debugAllTags[_debugSelectedTagId];
            foreach (var waypoint in _waypoints)
            {
                if (!waypoint.Tags.Contains(tag.Yield()))
                {
                    continue;
                }

                Gizmos.color = ColorHash.GetHashColor(waypoint.GetType().Name);
                Gizmos.DrawSphere(waypoint.Position, 0.06f);

                Gizmos.color = ColorHash.GetHashColor(tag);
                foreach (var neighbor in waypoint.Neighbors)
                {
                    if (!neighbor.Tags.Contains(tag.Yield()))
                    {
                        continue;
                    }

                    Gizmos.DrawLine(waypoint.Position, neighbor.Position);
                }
            }
        }

        #endregion
    }
}
