/*
 * Scene-placed static road point whose links come from an inspector list. On enable it copies that
 * list into its neighbor set and registers with the Road singleton, which keeps its links as given
 * because the point is static. On disable the Road removes it and bridges its neighbors to each
 * other. It always replaces connections, is never a blocker and has no merge set, and its editor
 * gizmos show the point and its links and prune broken inspector entries.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Road
{
    public class WaypointObject : MonoBehaviour, IWaypoint
    {
        /// <summary>
        /// Inspector links; the Road only walks a link when both ends list each other.
        /// </summary>
        [SerializeField]
        private List<WaypointObject> _neighborWaypointObjects;

        [SerializeField]
        private TagCollection _tags;

        private HashSet<IWaypoint> _neighborWaypoints;

        public bool Blocker => false;

        public bool ReplaceConnections => true;

        public bool Static => true;

        /// <summary>
        /// Falls back to the origin when the transform is gone.
        /// </summary>
        public Vector3 Position => transform != null ? transform.position : Vector3.zero;

        /// <summary>
        /// The Road reads this only for non-static points, which this point never is.
        /// </summary>
        public float ToleranceRadius => 0.1f;

        public ITagCollection Tags
        {
            get { return _tags; }
            // Any collection that is not a TagCollection is stored as null.
            set { _tags = value as TagCollection; }
        }

        public IEnumerable<IWaypoint> Neighbors => _neighborWaypoints.AsEnumerable();

        public void AddNeighbors(IEnumerable<IWaypoint> neighbors)
        {
            _neighborWaypoints.UnionWith(neighbors);
        }

        public void RemoveNeighbors(IEnumerable<IWaypoint> neighbors)
        {
            _neighborWaypoints.ExceptWith(neighbors.ToList());
        }

        public void ClearNeighbors()
        {
            _neighborWaypoints.Clear();
        }

        /// <summary>
        /// Static points are never merged, so these merge members do nothing and WaypointsInRadius
        /// is null.
        /// </summary>
        public IEnumerable<IWaypoint> WaypointsInRadius => null;

        public void AddWaypointsInRadius(IEnumerable<IWaypoint> waypointsInRadius)
        {
        }

        public bool HasWaypointsInRadius()
        {
            return false;
        }

        public void ClearWaypointsInRadius()
        {
        }

        private void OnEnable()
        {
            // The neighbor set is built from the inspector list before registering, so the Road
            // sees the links from the start.
            _neighborWaypoints = new HashSet<IWaypoint>(_neighborWaypointObjects);
            SceneSingleton<Road>.Instance.AddWaypoint(this);
        }

        private void OnDisable()
        {
            var road = SceneSingleton<Road>.Instance;
            // No removal happens when the Road instance is null.
            if (road == null)
            {
                return;
            }

            road.RemoveWaypoint(this);
        }

        #region DEBUG

        public List<WaypointObject> NeighborWaypointObjects
        {
            get => _neighborWaypointObjects;
            set => _neighborWaypointObjects = value;
        }

        private void OnDrawGizmos()
        {
            DrawPoint(false);
        }

        private void OnDrawGizmosSelected()
        {
            DrawPoint(true);
        }

        /// <summary>
        /// Edit mode only: draws a red sphere, yellow when the point is selected, and a line to
        /// each linked point.
        /// </summary>
        private void DrawPoint(bool selected)
        {
            if (Application.isPlaying)
            {
                return;
            }

            Gizmos.color = selected ? Color.yellow : Color.red;
            Gizmos.DrawSphere(transform.position, 0.1f);

            if (_neighborWaypointObjects == null)
            {
                return;
            }

            foreach (var point in _neighborWaypointObjects)
            {
                // A missing or one-way inspector link is dropped from the list, and drawing stops
                // right after, since the list changed inside its own foreach.
                if (point == null || !point._neighborWaypointObjects.Contains(this))
                {
                    _neighborWaypointObjects.Remove(point);
                    return;
                }

                // Each link is colored by the first tag both ends share, or by no tag when they
                // share none.
                Gizmos.color = ColorHash.GetHashColor(_tags.GetIntersection(point.Tags).FirstOrDefault()?.GetHashCode().ToString() ?? string.Empty);
                Gizmos.DrawLine(transform.position, point.transform.position);
            }

            if (!selected)
            {
                return;
            }

            // A selected point also gets 16 short black rays around it in the XY plane.
            Gizmos.color = Color.black;
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(1, 1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(1, .5f));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(1, 0));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(1, -.5f));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(1, -1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(.5f, -1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, -1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-.5f, -1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-1, -1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-1, -.5f));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-1, 0));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-1, .5f));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-1, 1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(-.5f, 1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, 1));
            Gizmos.DrawLine(transform.position, transform.position + new Vector3(.5f, 1));
        }

        #endregion
    }
}
