/*
 * Attribute that names two sibling serialized properties, one for a target GameObject and one for
 * tags; the parameterless constructor leaves both null.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    public class StatesListSelector : PropertyAttribute
    {
        public string GameObjectPropertyName { get; }
        public string TagsPropertyName { get; }
        public StatesListSelector() { }
        public StatesListSelector(string targetGameObject = null, string tagsPropertyName = null)
        {
            GameObjectPropertyName = targetGameObject;
            TagsPropertyName = tagsPropertyName;
        }
    }
}
