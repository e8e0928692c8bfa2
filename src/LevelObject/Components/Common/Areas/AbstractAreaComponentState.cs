/*
 * Serialized state for area components: the tags an object must share to be affected, and a list
 * of circles. Each circle is a centre relative to the owning object plus a radius.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
    public abstract class AbstractAreaComponentState : BaseComponentState<AbstractAreaComponentStateType>
    {
        [SerializeField] private TagCollection _affectedObjectsTags;
        [SerializeField] private List<Area> _areas;
        
        public TagCollection AffectedObjectsTags => _affectedObjectsTags;
        public IEnumerable<Area> Areas => _areas;
    }

    [Serializable]
    public class Area
    {
        [SerializeField, DraggablePoint] private Vector3 _areaCenter;
        /// <summary>
        /// The point must be closer than this radius to count as inside; a distance equal to the
        /// radius is outside.
        /// </summary>
        [SerializeField, Radius("_areaCenter")] private float _areaRadius;
        
        public Vector3 AreaCenter => _areaCenter;
        public float AreaRadius => _areaRadius;
    }
}
