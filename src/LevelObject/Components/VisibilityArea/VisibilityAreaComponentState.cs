/*
 * Area state that adds a serialized effect for how an area influences objects inside it.
 */
using Belmera.Game.LevelObject.Components.Common.Areas;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    [System.Serializable]
    public class VisibilityAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField]
        private VisibilityAreaEffect _visibilityAreaEffect;

        /// <summary>
        /// VisibilityComponent treats Show as revealing; every other value counts toward hiding.
        /// </summary>
        public VisibilityAreaEffect VisibilityAreaEffect => _visibilityAreaEffect;
    }
}
