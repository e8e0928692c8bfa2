/*
 * Event about a runner's backpack; it carries the subtype, the runner component and the given list
 * of resource values, stored as passed.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Belmera.Game.LevelObject.Components.Runner
{
    public class RunnerBackpackEvent : BaseEvent<RunnerBackpackEventType, RunnerComponent>
    {
        public RunnerBackpackEvent(RunnerBackpackEventType eventSubtype, RunnerComponent target,
            List<ResourceValue> resources)
        {
            EventSubtype = eventSubtype;
            Target = target;
            Resources = resources;
        }

        public List<ResourceValue> Resources { get; }
    }
}
