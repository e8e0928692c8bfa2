/*
 * Holds producer settings: Time is the length of one cycle at speed modifier 1 and time scale 1.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    public class BaseProducerComponentState : BaseComponentState<BaseProducerComponentStateType>
    {
        [SerializeField]
        private float _time;

        public float Time => _time;
    }
}
