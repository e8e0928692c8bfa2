using UnityEngine;

namespace Belmera.Common.Localization
{
    /// <summary>
    /// Inspector marker for a string field holding a localization key.
    /// </summary>
    public class LocalizationKeyAttribute : PropertyAttribute
    {
    }
}
