using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Speeds up resource production of the affected level objects.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Resource value producer speed bonus", fileName = "ResourceValueProducerSpeedBonus")]
    public class ResourceValueProducerSpeedBonus : SpeedBonus
    {
    }
}
