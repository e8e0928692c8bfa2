using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// Inspector marker for tag fields chosen from the project's core tags.
    /// </summary>
    public class CoreTagAttribute : PropertyAttribute
    {
    }
}
