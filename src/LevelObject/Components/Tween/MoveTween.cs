/*
 * Builds a DOTween sequence that moves the tween component's transform by a fixed offset over a
 * set duration.
 */
using DG.Tweening;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
    /// <summary>
    /// Moves the object by an offset over a duration.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Tween/Move tween", fileName = "MoveTween")]
    public class MoveTween : ScriptableTween
    {
        [SerializeField]
        private Vector3 _offset;

        [SerializeField]
        private float _duration;

        public override Sequence GetTweenSequenceFor(TweenComponent tweenComponent)
        {
            var transform = tweenComponent.transform;
            // The end point is taken from the position when the sequence is built, so a sequence
            // played after the object has moved still goes to the old point plus the offset.
            return DOTween.Sequence().Append(transform.DOMove(transform.position + _offset, _duration));
        }
    }
}
