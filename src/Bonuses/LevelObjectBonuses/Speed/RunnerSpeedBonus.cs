using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Speeds up runner movement of the affected level objects.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Runner speed bonus", fileName = "RunnerSpeedBonus")]
    public class RunnerSpeedBonus : SpeedBonus
    {
    }
}
