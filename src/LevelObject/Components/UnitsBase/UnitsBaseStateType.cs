/*
 * State types of units base components; Receiving is the only value.
 */
namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    public enum UnitsBaseStateType
    {
        Receiving
    }
}
