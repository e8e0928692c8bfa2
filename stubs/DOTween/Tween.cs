// Stand-in for the DOTween tween library: tweens, the move tweener and sequences.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        // Elapsed time may fall short of the duration by float error; this much still counts as the end.
        internal const double Tolerance = 1e-5;

        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal bool Active = true;
        internal bool Playing;
        internal Sequence Owner;

        internal Tween()
        {
        }

        // Advances by dt; returns true once at the end, with the time left over past the end.
        internal virtual bool Advance(double dt, out double leftover)
        {
            leftover = dt;
            return true;
        }

        // Whether a target this tween animates has been destroyed.
        internal virtual bool HasLostTarget()
        {
            return false;
        }

        internal virtual void GotoEnd()
        {
        }

        internal void InvokeComplete()
        {
            onComplete?.Invoke();
        }

        // Stops the tween for good and calls onKill once.
        internal virtual void KillInternal()
        {
            if (!Active)
            {
                return;
            }
            Active = false;
            Playing = false;
            TweenEngine.Remove(this);
            onKill?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        private readonly Transform _target;
        private readonly Vector3 _endValue;
        private readonly double _duration;
        private Vector3 _startValue;
        private bool _started;
        private double _elapsed;

        internal Tweener(Transform target, Vector3 endValue, float duration)
        {
            _target = target;
            _endValue = endValue;
            _duration = duration;
        }

        internal override bool HasLostTarget()
        {
            return _target == null;
        }

        internal override bool Advance(double dt, out double leftover)
        {
            if (!_started)
            {
                _started = true;
                _startValue = _target.position;
            }
            _elapsed += dt;
            bool done = _elapsed + Tolerance >= _duration;
            float t = done || _duration <= 0 ? 1f : (float)(_elapsed / _duration);
            // The stub moves the target linearly here, while DOTween eases with its default ease,
            // OutQuad, unless another ease is set.
            _target.position = Vector3.Lerp(_startValue, _endValue, t);
            leftover = done ? System.Math.Max(0, _elapsed - _duration) : 0;
            return done;
        }

        internal override void GotoEnd()
        {
            _started = true;
            _elapsed = _duration;
            _target.position = _endValue;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _tweens = new List<Tween>();
        private int _current;

        internal Sequence()
        {
        }

        // Adds a tween to run after the ones already appended; the sequence now controls it.
        public Sequence Append(Tween tween)
        {
            if (tween == null || !tween.Active)
            {
                return this;
            }
            TweenEngine.Remove(tween);
            tween.Playing = false;
            tween.Owner = this;
            _tweens.Add(tween);
            return this;
        }

        internal override bool HasLostTarget()
        {
            for (int i = _current; i < _tweens.Count; i++)
            {
                if (_tweens[i].HasLostTarget())
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool Advance(double dt, out double leftover)
        {
            leftover = dt;
            while (_current < _tweens.Count)
            {
                var tween = _tweens[_current];
                if (!tween.Advance(leftover, out leftover))
                {
                    leftover = 0;
                    return false;
                }
                _current++;
                tween.InvokeComplete();
                tween.KillInternal();
            }
            return true;
        }

        internal override void GotoEnd()
        {
            while (_current < _tweens.Count)
            {
                var tween = _tweens[_current];
                _current++;
                tween.GotoEnd();
                tween.InvokeComplete();
                tween.KillInternal();
            }
        }

        internal override void KillInternal()
        {
            if (!Active)
            {
                return;
            }
            base.KillInternal();
            foreach (var tween in _tweens)
            {
                tween.KillInternal();
            }
        }
    }
}
