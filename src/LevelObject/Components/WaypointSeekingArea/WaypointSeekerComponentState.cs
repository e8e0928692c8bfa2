/*
 * Serializable waypoint seeker settings: the tags of the targets to seek and a seeking circle. The
 * Radius attribute links the circle's radius in the editor to a point edited as a draggable point.
 */
using System;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeekingArea
{
	[Serializable]
	public class WaypointSeekerComponentState : BaseComponentState<WaypointSeekerComponentStateType>
	{
		[SerializeField]
		private TagCollection _targetTags;
		[SerializeField,Radius("_seekingPoint")]
		private float _seekingRadius;
		[SerializeField,DraggablePoint(true,0.1f)]
		private Vector3 _seekingPoint;

		public TagCollection TargetTags => _targetTags;
		public float SeekingRadius => _seekingRadius;
		public Vector3 SeekingPoint => _seekingPoint;
	}
}
