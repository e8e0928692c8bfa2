// Stand-in for the Unity engine: coroutines, their yield instructions and the scheduler that resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitMode
        {
            NextFrame,
            Seconds,
            EndOfFrame
        }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool IsFinished;
        internal WaitMode Mode;
        internal int ResumeFrame;
        internal double ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }
    }

    internal static class CoroutineScheduler
    {
        private const double TimeTolerance = 1e-5;

        private static readonly List<Coroutine> Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public static void Stop(Coroutine coroutine)
        {
            coroutine.IsFinished = true;
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in Running)
            {
                if (ReferenceEquals(coroutine.Owner, owner))
                {
                    coroutine.IsFinished = true;
                }
            }
        }

        public static void Clear()
        {
            foreach (var coroutine in Running)
            {
                coroutine.IsFinished = true;
            }
            Running.Clear();
        }

        // Resumes the coroutines waiting on null, on a due WaitForSeconds or on a finished nested one.
        public static void ResumeAfterUpdate()
        {
            foreach (var coroutine in Running.ToArray())
            {
                if (IsAlive(coroutine) && IsDue(coroutine))
                {
                    Step(coroutine);
                }
            }
            Running.RemoveAll(c => c.IsFinished);
        }

        public static void ResumeAtEndOfFrame()
        {
            foreach (var coroutine in Running.ToArray())
            {
                if (IsAlive(coroutine) && coroutine.Mode == Coroutine.WaitMode.EndOfFrame
                    && EngineStandIn.Frame >= coroutine.ResumeFrame)
                {
                    Step(coroutine);
                }
            }
            Running.RemoveAll(c => c.IsFinished);
        }

        private static bool IsAlive(Coroutine coroutine)
        {
            if (coroutine.IsFinished)
            {
                return false;
            }
            if (coroutine.Owner.IsDestroyed || !coroutine.Owner.gameObject.activeInHierarchy)
            {
                coroutine.IsFinished = true;
                return false;
            }
            return true;
        }

        private static bool IsDue(Coroutine coroutine)
        {
            switch (coroutine.Mode)
            {
                case Coroutine.WaitMode.NextFrame:
                    return EngineStandIn.Frame >= coroutine.ResumeFrame;
                case Coroutine.WaitMode.Seconds:
                    return EngineStandIn.Frame >= coroutine.ResumeFrame
                        && Time.timeAsDouble + TimeTolerance >= coroutine.ResumeTime;
                default:
                    return false;
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        private static void Step(Coroutine coroutine)
        {
            bool moved;
            try
            {
                moved = coroutine.Routine.MoveNext();
            }
            catch
            {
                coroutine.IsFinished = true;
                throw;
            }
            if (!moved || coroutine.IsFinished)
            {
                coroutine.IsFinished = true;
                return;
            }
            int nextFrame = EngineStandIn.Frame + 1;
            switch (coroutine.Routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine.Mode = Coroutine.WaitMode.Seconds;
                    coroutine.ResumeFrame = nextFrame;
                    coroutine.ResumeTime = Time.timeAsDouble + wait.Seconds;
                    return;
                case WaitForEndOfFrame _:
                    coroutine.Mode = Coroutine.WaitMode.EndOfFrame;
                    coroutine.ResumeFrame = EngineStandIn.InFrame && !EngineStandIn.InEndOfFrame
                        ? EngineStandIn.Frame
                        : nextFrame;
                    return;
                default:
                    // A yielded Coroutine lands in this case and resumes on the next frame, unlike
                    // Unity, which waits until that nested coroutine has finished.
                    coroutine.Mode = Coroutine.WaitMode.NextFrame;
                    coroutine.ResumeFrame = nextFrame;
                    return;
            }
        }
    }
}
