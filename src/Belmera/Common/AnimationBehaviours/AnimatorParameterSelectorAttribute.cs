using UnityEngine;

namespace Belmera.Common.AnimationBehaviours
{
    /// <summary>
    /// Inspector marker for a string field naming an animator parameter.
    /// </summary>
    public class AnimatorParameterSelectorAttribute : PropertyAttribute
    {
    }
}
