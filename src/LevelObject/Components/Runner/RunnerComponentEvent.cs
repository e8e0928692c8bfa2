/*
 * Event holding a runner event subtype and the runner that raised it; RunnerComponent dispatches
 * one at each movement milestone.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Runner
{
    public class RunnerComponentEvent : BaseEvent<RunnerComponentEventType, RunnerComponent>
    {
        public RunnerComponentEvent(RunnerComponentEventType eventSubtype, RunnerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
