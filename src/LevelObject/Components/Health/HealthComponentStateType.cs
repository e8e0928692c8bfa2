/*
 * State types of health components; DamagedByClick is the only value.
 */
namespace Belmera.Game.LevelObject.Components.Health
{
    public enum HealthComponentStateType
    {
        DamagedByClick
    }
}
