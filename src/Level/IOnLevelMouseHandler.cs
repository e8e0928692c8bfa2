namespace Belmera.Game.Level
{
    /// <summary>
    /// Something on the level that takes mouse presses; among those under the pointer the highest
    /// priority gets the press.
    /// </summary>
    public interface IOnLevelMouseHandler
    {
        int GetMouseHandlerPriority();
    }
}
