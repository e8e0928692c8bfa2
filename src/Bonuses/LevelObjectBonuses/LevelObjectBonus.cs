using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    /// <summary>
    /// A bonus for the level objects that share a tag with it.
    /// </summary>
    public abstract class LevelObjectBonus : Bonus
    {
        [SerializeField, CoreTag]
        private TagCollection _levelObjectTags;

        public bool IsLevelObjectAffected(LevelObject.LevelObject levelObject)
        {
            return levelObject.TagCollection.HasIntersection(_levelObjectTags);
        }
    }
}
