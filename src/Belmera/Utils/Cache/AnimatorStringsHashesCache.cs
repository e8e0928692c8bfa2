/*
 * Passes a string to Unity's Animator.StringToHash and returns the hash; nothing is stored.
 */
using UnityEngine;

namespace Belmera.Utils.Cache
{
    public static class AnimatorStringsHashesCache
    {
        public static int GetStringHash(string animatorString)
        {
            return Animator.StringToHash(animatorString);
        }
    }
}
