using UnityEngine;

namespace Belmera.Game.Resources
{
    /// <summary>
    /// A resource counted by workers; task costs in it are filled by workers, not spent.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Resource/New Worker Resource", fileName = "WorkerResource")]
    public class WorkerResource : Resource
    {
    }
}
