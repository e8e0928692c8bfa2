/*
 * Names the kinds of resource-value events; CountChanged is the only one.
 */
namespace Belmera.Game.Resources
{
    public enum ResourceValueEventType
    {
        CountChanged
    }
}
