/*
 * Event subtypes of units base components, for units arriving and leaving.
 */
namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    public enum UnitsBaseComponentEventType
    {
        UnitArrived,
        UnitLeft
    }
}
