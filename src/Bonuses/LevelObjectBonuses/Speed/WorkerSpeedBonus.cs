using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Speeds up worker of the affected level objects.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Worker speed bonus", fileName = "WorkerSpeedBonus")]
    public class WorkerSpeedBonus : SpeedBonus
    {
    }
}
