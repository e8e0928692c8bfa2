namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// What the level object calls on each of its components when it switches state.
    /// </summary>
    public interface IBaseComponent
    {
        bool Active { get; }
        LevelObject LevelObject { get; }
        void Activate(string levelObjectStateName);
        void CompleteActivation();
        void Deactivate();
    }
}
