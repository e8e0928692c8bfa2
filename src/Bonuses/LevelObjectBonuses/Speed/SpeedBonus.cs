using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Multiplies a speed of the affected level objects.
    /// </summary>
    public abstract class SpeedBonus : LevelObjectBonus
    {
        [SerializeField]
        private float _speedModifier;

        public float SpeedModifier => _speedModifier;
    }
}
