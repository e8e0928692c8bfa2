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
            // Adds the collider on the first enable only, so repeated enables keep a single one.
            if (GetComponent<PolygonCollider2D>() == null)
            {
                gameObject.AddComponent<PolygonCollider2D>();
            }
        }
    }
}
