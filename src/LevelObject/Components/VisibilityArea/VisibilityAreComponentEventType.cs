namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public enum VisibilityAreComponentEventType
    {
        Activate,
        Diactivate
    }
}
