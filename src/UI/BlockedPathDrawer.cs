/*
 * Animates the road path to a blocked object's work waypoint. On mouse-down over a visible level
 * object whose WorkWaypointComponent is Blocked, it asks Road for a path from a tagged road
 * waypoint to one of that object's work waypoints, letting blockers through. It lays pooled icons
 * along the path every 0.015 seconds, free icons first and blocked icons after a blocker point. A
 * cross ends the path; half a second later the icons go back to PrefabsCache one by one.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.Work.Waypoint;
using Belmera.Game.Road;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.UI
{
    public class BlockedPathDrawer : MonoBehaviour
    {
        [SerializeField]
        private GameObject _blockedIcon;
        [SerializeField]
        private GameObject _crossIcon;
        [SerializeField]
        private GameObject _freeIcon;

        /// <summary>
        /// Icon instances now shown, in placement order; HidePoints and ClearPoints return them to
        /// the cache from the front.
        /// </summary>
        private List<CachablePrefab> _points;
        /// <summary>
        /// Holds whichever of ShowPoints or HidePoints is running, so a new click can stop either.
        /// </summary>
        private Coroutine _pointsCoroutine;

        private CachablePrefab _blockedIconCachable;
        private CachablePrefab _crossIconCachable;
        private CachablePrefab _freeIconCachable;
        void Awake()
        {
            EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
            _blockedIconCachable = _blockedIcon.GetComponent<CachablePrefab>();
            _crossIconCachable = _crossIcon.GetComponent<CachablePrefab>();
            _freeIconCachable = _freeIcon.GetComponent<CachablePrefab>();
            // Each icon prefab goes through CheckPrefabForCache before any instance of it is
            // requested.
            PrefabsCache.Instance.CheckPrefabForCache(_blockedIconCachable);
            PrefabsCache.Instance.CheckPrefabForCache(_crossIconCachable);
            PrefabsCache.Instance.CheckPrefabForCache(_freeIconCachable);
            _points = new List<CachablePrefab>();
        }

        private void OnDestroy()
        {
            // Listener removal is skipped when no EventManager instance exists.
            if (EventManager.Instance != null)
            {
                EventManager.Instance.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
            }
        }

        private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
        {
            if (levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown)
                return;
            var selectedLevelObject = levelMouseEvent.Target as LevelObject.LevelObject;
            if (selectedLevelObject == null)
                return;
            var waypointComponent = selectedLevelObject.GetComponent<WorkWaypointComponent>();
            if (waypointComponent == null || !waypointComponent.Blocked)
                return;
            var visibilityComponent = selectedLevelObject.GetComponent<VisibilityComponent>();
            // An object without a VisibilityComponent counts as visible.
            if (visibilityComponent != null && !visibilityComponent.Visible)
                return;
            // One display at a time: a new valid click stops the running animation and frees its
            // icons at once.
            if (_pointsCoroutine != null)
                StopCoroutine(_pointsCoroutine);
            ClearPoints();
            _pointsCoroutine = StartCoroutine(ShowPoints(selectedLevelObject));
        }

        private IEnumerator ShowPoints(LevelObject.LevelObject levelObject)
        {
            var waypointComponent = levelObject.GetComponent<WorkWaypointComponent>();
            var workWaypoints = waypointComponent.Waypoints;
            var wait = new WaitForSeconds(0.015f);
            IWaypoint startPoint = null;
            IWaypoint endPoint = null;
            if (workWaypoints == null)
                yield break;
            // The end is the first work waypoint for which the road yields a start waypoint with
            // the needed tags, blocked ones allowed; if none does, nothing is drawn.
            foreach (WorkWaypoint workWaypoint in workWaypoints)
            {
                startPoint = Road.Road.Instance.GetWaypointContainingTags(workWaypoint, waypointComponent.PossibleWayTags, waypointComponent.BaseTags, allowBlocked: true);
                endPoint = workWaypoint;
                if (startPoint != null)
                    break;
            }
            if (startPoint == null)
                yield break;
            var fullPath = new Stack<IWaypoint>();
            // With allowBlocked set, the search crosses blockers and the path keeps the blocking
            // point, so drawing can switch icons at it.
            Road.Road.Instance.GetDistanceAndFillPath(startPoint, endPoint, waypointComponent.PossibleWayTags, ref fullPath, allowBlocked: true);
            if (fullPath.Count == 0)
                yield break;
            // pathPosition starts on the top point, so for that point the inner loop is skipped
            // and it is popped at once.
            var pathPosition = fullPath.Peek().Position;
            var nextPointPosition = pathPosition;
            var nowIsBlocked = false;
            var samePoint = false;
            do
            {
                // pathPosition sets the pace at 0.4 per step, while icons are spaced 0.5 apart. An
                // icon step that would land on the waypoint is held, and no icon is placed until
                // the next segment moves it on. For a segment of length 1, icons go at 0 and 0.5,
                // while pathPosition steps 0.4, 0.8, 1.0.
                while (pathPosition != fullPath.Peek().Position)
                {
                    if (!samePoint)
                    {
                        var icon = nowIsBlocked ? PrefabsCache.Instance.GetCachedInstanceForPrefab(_blockedIconCachable) : PrefabsCache.Instance.GetCachedInstanceForPrefab(_freeIconCachable);
                        icon.transform.SetParent(transform, false);
                        icon.transform.position = nextPointPosition;
                        _points.Add(icon.GetComponent<CachablePrefab>());
                    }
                    pathPosition = Vector3.MoveTowards(pathPosition, fullPath.Peek().Position, 0.4f);
                    var moveNextPointPosition = Vector3.MoveTowards(nextPointPosition, fullPath.Peek().Position, 0.5f);
                    if (moveNextPointPosition != fullPath.Peek().Position)
                    {
                        nextPointPosition = moveNextPointPosition;
                        samePoint = false;
                    }
                    else
                    {
                        samePoint = true;
                    }
                    yield return wait;
                }
                // Once a blocker point is reached, all later icons use the blocked icon.
                if (fullPath.Peek().Blocker)
                {
                    nowIsBlocked = true;
                }
                fullPath.Pop();
            } while (fullPath.Count > 0);
            yield return wait;
            // The cross marks the chosen work waypoint; after half a second the hide phase takes
            // over _pointsCoroutine.
            var crossIcon = PrefabsCache.Instance.GetCachedInstanceForPrefab(_crossIconCachable);
            crossIcon.transform.SetParent(transform, false);
            crossIcon.transform.position = endPoint.Position;
            _points.Add(crossIcon.GetComponent<CachablePrefab>());
            yield return new WaitForSeconds(0.5f);
            _pointsCoroutine = StartCoroutine(HidePoints());
            yield return null;
        }
        
        private IEnumerator HidePoints()
        {
            var wait = new WaitForSeconds(0.015f);
            // Icons go back to the cache one per 0.015 seconds, oldest first.
            while (_points.Count > 0)
            {
                PrefabsCache.Instance.FreeCachedInstance(_points[0]);
                _points.RemoveAt(0);
                yield return wait;
            }
            yield return null;
        }

        private void ClearPoints()
        {
            // Frees every shown icon at once, before a new display starts.
            while (_points.Count > 0)
            {
                PrefabsCache.Instance.FreeCachedInstance(_points[0]);
                _points.RemoveAt(0);
            }
        }
    }
}
