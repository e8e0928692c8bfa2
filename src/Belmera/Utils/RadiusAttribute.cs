using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Inspector marker for a radius drawn around the point held in the named field.
    /// </summary>
    public class RadiusAttribute : PropertyAttribute
    {
        public RadiusAttribute(string centerPropertyName)
        {
            CenterPropertyName = centerPropertyName;
        }

        public string CenterPropertyName { get; }
    }
}
