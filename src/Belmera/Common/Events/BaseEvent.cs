namespace Belmera.Common.Events
{
    /// <summary>
    /// Base of every event: the subtype tells what happened and the target whom it concerns.
    /// </summary>
    public abstract class BaseEvent<TEventType, TTarget>
    {
        public TEventType EventSubtype { get; protected set; }
        public TTarget Target { get; protected set; }
    }
}
