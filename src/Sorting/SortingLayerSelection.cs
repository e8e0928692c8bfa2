/*
 * Marker attribute for a field that holds a sorting layer name.
 */
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortingLayerSelection : PropertyAttribute
    {
        
    }
}
