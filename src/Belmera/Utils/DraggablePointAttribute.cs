/*
 * Attribute for serialized fields holding a local flag and a size, defaulting to false and 0.1.
 */
using UnityEngine;


namespace Belmera.Utils
{
    public class DraggablePointAttribute : PropertyAttribute
    {
        public DraggablePointAttribute(bool local = false, float size = 0.1f)
        {
            Local = local;
            Size = size;
        }

        public bool Local { get; }
        public float Size { get; }
    }
}
