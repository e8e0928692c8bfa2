// Stand-in for the DOTween tween library: entry points, extension methods and the hidden object that runs tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // A new sequence is paused: it runs from its Play.
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.Active && t.Owner == null)
            {
                TweenEngine.Add(t);
            }
            return t;
        }

        // Stops the tween and calls onKill; with complete, it first jumps to the end and calls onComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.Active)
            {
                return;
            }
            if (complete)
            {
                t.GotoEnd();
                t.InvokeComplete();
            }
            t.KillInternal();
        }

        // Moves the transform in a straight line from where it is when the tween starts to endValue.
        // Like DOTween it plays by itself, unless it is appended to a sequence first.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var tweener = new Tweener(target, endValue, duration);
            TweenEngine.Add(tweener);
            return tweener;
        }
    }

    // Keeps the playing tweens and advances them from a hidden engine object's Update.
    internal static class TweenEngine
    {
        private static readonly List<Tween> Playing = new List<Tween>();
        private static TweenRunner s_runner;

        public static void Add(Tween tween)
        {
            tween.Playing = true;
            if (!Playing.Contains(tween))
            {
                Playing.Add(tween);
            }
            if (s_runner == null)
            {
                var gameObject = new GameObject("[DOTween]");
                s_runner = gameObject.AddComponent<TweenRunner>();
            }
        }

        public static void Remove(Tween tween)
        {
            Playing.Remove(tween);
        }

        public static void Update(float deltaTime)
        {
            foreach (var tween in Playing.ToArray())
            {
                if (!tween.Active || !tween.Playing)
                {
                    continue;
                }
                if (tween.HasLostTarget())
                {
                    tween.KillInternal();
                    continue;
                }
                if (tween.Advance(deltaTime, out _))
                {
                    tween.InvokeComplete();
                    tween.KillInternal();
                }
            }
        }

        // The engine object went away (e.g. EngineStandIn.Reset): its tweens are dropped without callbacks.
        public static void Clear(TweenRunner runner)
        {
            if (!ReferenceEquals(runner, s_runner))
            {
                return;
            }
            foreach (var tween in Playing)
            {
                tween.Active = false;
                tween.Playing = false;
            }
            Playing.Clear();
            s_runner = null;
        }
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            TweenEngine.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            TweenEngine.Clear(this);
        }
    }
}
