/*
 * Serializable state with only the inherited state type and no extra settings.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    [System.Serializable]
    public class VisibilityComponentState : BaseComponentState<VisibilityComponentStateType>
    {
    }
}
