/*
 * Checks that a move tween bound to the "Moving" state shifts the object by its offset over its
 * duration. It also checks that the tween stops in place when the state is left and starts afresh
 * from there on re-entry. TweenStart is raised on each start, and TweenComplete only for the run
 * that finishes.
 */
using System.Linq;
using Belmera.Game.LevelObject.Components.Tween;
using UnityEngine;
using Xunit;
using static Belmera.Game.LevelObject.Components.Tween.TweenComponentEventType;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class TweenTests : SceneTest
    {
        [Fact]
        public void TheMoveTweenCarriesTheObjectByItsOffsetUnlessItsStateEnds()
        {
            // In "Moving" the object is moved by (2, 0) over one second; "Still" has no tween.
            var move = Create<MoveTween>(("_offset", new Vector3(2, 0)), ("_duration", 1f));
            var mover = Build("Mover", new Vector3(1, 1), gameObject =>
            {
                AddLevelObject(gameObject, "Moving", State("Moving"), State("Still"));
                AddWithStates<TweenComponent, TweenComponentState>(gameObject,
                    ComponentState<TweenComponentState>(TweenComponentStateType.Playing, new[] { "Moving" }, ("_scriptableTween", move)));
            }).GetComponent<TweenComponent>();
            var events = Record<TweenComponentEvent>();
            Tick(0.02f);
            Run(0.5f);
            // Halfway through the one-second tween, x has gone from 1 about halfway toward 3.
            Assert.InRange(mover.transform.position.x, 1.8f, 2.2f);

            // Leaving the state kills the tween where it is, without TweenComplete.
            mover.LevelObject.CurrentStateName = "Still";
            var stoppedAt = mover.transform.position;
            Run(1f);
            Assert.True(stoppedAt == mover.transform.position);
            Assert.Equal(new[] { TweenStart }, events.Select(e => e.EventSubtype));

            // Re-entering starts a fresh tween from stoppedAt. After 0.9 s it has not finished;
            // after a further 0.2 s it ends at stoppedAt plus (2,0).
            mover.LevelObject.CurrentStateName = "Moving";
            Run(0.9f);
            Assert.Equal(new[] { TweenStart, TweenStart }, events.Select(e => e.EventSubtype));
            Run(0.2f);
            Assert.True(stoppedAt + new Vector3(2, 0) == mover.transform.position);
            Assert.Equal(new[] { TweenStart, TweenStart, TweenComplete }, events.Select(e => e.EventSubtype));
        }
    }
}
