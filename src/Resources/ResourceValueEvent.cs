using Belmera.Common.Events;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// Dispatched on each change of a level resource count, with the new count.
    /// </summary>
    public class ResourceValueEvent : BaseEvent<ResourceValueEventType, Resource>
    {
        public ResourceValueEvent(ResourceValueEventType eventSubtype, Resource target, float count)
        {
            EventSubtype = eventSubtype;
            Target = target;
            Count = count;
        }

        public float Count { get; }
    }
}
