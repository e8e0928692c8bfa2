using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
    /// <summary>
    /// A component that areas affect when this point lies inside them.
    /// </summary>
    public interface IComponentAffectedByArea
    {
        Vector3 AffectedPoint { get; }
    }
}
