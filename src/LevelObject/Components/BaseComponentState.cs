using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// A component state: its type and the level object states it serves.
    /// </summary>
    [Serializable]
    public class BaseComponentState<TStateType>
    {
        [SerializeField]
        private TStateType _stateType;

        [SerializeField, StatesListSelector]
        private List<string> _levelObjectStates;

        public TStateType StateType => _stateType;
        public IEnumerable<string> LevelObjectStates => _levelObjectStates;
    }
}
