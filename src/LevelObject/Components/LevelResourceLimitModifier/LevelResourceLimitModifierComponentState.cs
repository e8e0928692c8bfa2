/*
 * Serialized list of resource and amount pairs that LevelResourceLimitModifierComponent adds to
 * the level's resource limits, and may later subtract again.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier
{
    [Serializable]
    public class LevelResourceLimitModifierComponentState : BaseComponentState<LevelResourceLimitModifierComponentStateType>
    {
        [SerializeField] private List<ResourceValue> _resourceLimitsModifiers;
        public IEnumerable<ResourceValue> ResourceLimitsModifiers => _resourceLimitsModifiers;
    }
}
