using UnityEngine;

namespace Belmera.Game.Level
{
    public class Background : MonoBehaviour, IOnLevelMouseHandler
    {
        /// <summary>
        /// Background takes mouse handling at priority 0.
        /// </summary>
        public int GetMouseHandlerPriority()
        {
            return 0;
        }

        private void OnEnable()
        {
            // Adds a new collider on each enable, so repeated enables stack colliders.
            gameObject.AddComponent<PolygonCollider2D>();
        }
    }
}
