/*
 * State types of area components: AllObjects, AllObjectsInsideArea, AllObjectsOutsideArea.
 */
namespace Belmera.Game.LevelObject.Components.Common.Areas
{
    public enum AbstractAreaComponentStateType
    {
        AllObjects,
        AllObjectsInsideArea,
        AllObjectsOutsideArea
    }
}
