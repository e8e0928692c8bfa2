/*
 * Serializable runner state: target tags, flags for arrival and blockers, and a list that pairs
 * speeds with road tags.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    /// <summary>
    /// One speed entry: the runner uses this speed on road points whose tags overlap this entry's
    /// tags.
    /// </summary>
    [Serializable]
    public class RunnerComponentStateSpeedParameter
    {
        [SerializeField]
        private float _speed;
        [SerializeField, CoreTag]
        private TagCollection _tags;
        
        public float Speed => _speed;
        public TagCollection Tags => _tags;
    }
    
    /// <summary>
    /// Состояние компонента бегуна.
    /// </summary>
    [Serializable]
    public class RunnerComponentState : BaseComponentState<RunnerStateType>
    {
        [SerializeField, CoreTag]
        private TagCollection _targetWaypointTags;
        [SerializeField]
        private List<RunnerComponentStateSpeedParameter> _speedParameters;
        [SerializeField]
        private bool _clearBackpackOnArrival;
        [SerializeField]
        private bool _runToBlocker;
        
        private HashSet<string> _availableTags;

        public bool ClearBackpackOnArrival => _clearBackpackOnArrival;
        public bool RunToBlocker => _runToBlocker;

        /// <summary>
        /// Returns the speed of the first entry whose tags overlap the given tags, so list order
        /// decides ties. If nothing matches it returns 0, and the runner does not advance.
        /// </summary>
        public float GetSpeedForTags(ITagCollection tagCollection)
        {
            foreach (var speedParameter in _speedParameters)
            {
                if (speedParameter.Tags.HasIntersection(tagCollection))
                    return speedParameter.Speed;
            }

            return 0f;
        }
        
        public ITagCollection TargetWaypointTags => _targetWaypointTags;
        /// <summary>
        /// Union of all speed entries' tags, built on first read and cached; this defines which
        /// road points the runner may use.
        /// </summary>
        public IReadOnlyCollection<string> AvailableTags
        {
            get
            {
                if (_availableTags != null)
                    return _availableTags;

                _availableTags = new HashSet<string>();

                foreach (var stateSpeedParameter in _speedParameters)
                {
                    _availableTags.UnionWith(stateSpeedParameter.Tags);
                }

                return _availableTags;
            }
        }
    }
}
