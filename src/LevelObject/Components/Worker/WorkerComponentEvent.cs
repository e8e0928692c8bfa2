/*
 * Event carrying a worker subtype and the WorkerComponent it concerns.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;


namespace Belmera.Game.LevelObject.Components.Worker
{
    public class WorkerComponentEvent : BaseEvent<WorkerComponentEventType, WorkerComponent>
    {
        public WorkerComponentEvent(WorkerComponentEventType eventSubtype, WorkerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
