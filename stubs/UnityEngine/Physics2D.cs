// Stand-in for the Unity engine: 2D colliders and point queries (geometry only, no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2[] _points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        // Local to the transform (its position and rotation apply).
        public Vector2[] points
        {
            get => (Vector2[])_points.Clone();
            set => _points = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        // Even-odd test: counts polygon edges crossed by a ray going right from the point.
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * ((Vector3)point - transform.position);
            bool inside = false;
            for (int i = 0, j = _points.Length - 1; i < _points.Length; j = i++)
            {
                var a = _points[i];
                var b = _points[j];
                if ((a.y > local.y) != (b.y > local.y)
                    && local.x < a.x + (local.y - a.y) * (b.x - a.x) / (b.y - a.y))
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    public static class Physics2D
    {
        // Every enabled collider on an active object that contains the point.
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            var result = new List<Collider2D>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled && collider.OverlapPoint(point))
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }
    }
}
