using System;
using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// A named state of a level object: the tasks it offers and the transitions that leave it.
    /// </summary>
    [Serializable]
    public class LevelObjectState
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private List<Task> _tasks;

        [SerializeField]
        private List<TriggeredStateTransition> _transitions;

        public string Name => _name;
        public List<Task> Tasks => _tasks;
        public List<TriggeredStateTransition> Transitions => _transitions;
    }
}
