using UnityEngine;

namespace Belmera.Utils
{
    public static class GeometryUtils
    {
        /// <summary>
        /// The point of segment A–B nearest to the given point; A when the segment has no length.
        /// </summary>
        public static Vector3 ProjectPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
        {
            var line = lineEnd - lineStart;
            var lengthSquared = line.sqrMagnitude;
            if (lengthSquared <= 0f)
            {
                return lineStart;
            }

            var offset = point - lineStart;
            var t = Mathf.Clamp01((offset.x * line.x + offset.y * line.y + offset.z * line.z) / lengthSquared);
            return lineStart + line * t;
        }
    }
}
