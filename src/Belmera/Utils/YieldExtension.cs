using System.Collections.Generic;

namespace Belmera.Utils
{
    public static class YieldExtension
    {
        /// <summary>
        /// Wraps one item in a sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
    }
}
