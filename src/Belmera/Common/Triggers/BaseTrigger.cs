using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Trigger asset; each user gets its own handler that does the counting.
    /// </summary>
    public abstract class BaseTrigger : ScriptableObject
    {
        public abstract ITriggerHandler GetHandler();
    }
}
