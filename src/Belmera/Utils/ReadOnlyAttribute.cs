using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Inspector marker for a field shown but not edited.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
