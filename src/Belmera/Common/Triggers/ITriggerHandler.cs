namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Counts the events a trigger accepts between Start and Stop.
    /// </summary>
    public interface ITriggerHandler
    {
        int NeededCount { get; }
        int CurrentCount { get; }
        bool IsComplete { get; }
        void Start();
        void Stop();
    }
}
