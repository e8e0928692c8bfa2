using UnityEngine;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// A bonus asset; it acts while it is among the level's active bonuses.
    /// </summary>
    public abstract class Bonus : ScriptableObject
    {
    }
}
