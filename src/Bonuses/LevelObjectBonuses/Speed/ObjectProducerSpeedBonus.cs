using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Speeds up object production of the affected level objects.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Object producer speed bonus", fileName = "ObjectProducerSpeedBonus")]
    public class ObjectProducerSpeedBonus : SpeedBonus
    {
    }
}
