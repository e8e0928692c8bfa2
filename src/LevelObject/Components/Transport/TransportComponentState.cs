/*
 * Serializable transport settings: a landing circle given by a local point and a radius, landing
 * and unloading durations in seconds, and the passenger capacity.
 */
using System;
using JetBrains.Annotations;
using Belmera.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject.Components.Transport
{
	[Serializable]
	public class TransportComponentState : BaseComponentState<TransportComponentStateType>
	{
		/// <summary>
		/// FormerlySerializedAs keeps values that were saved under the old names: _radius here, and
		/// _parkingTime for the landing time below.
		/// </summary>
		[SerializeField, Radius("_landingPoint"), FormerlySerializedAs("_radius")]
		private float _landingRadius;
		[SerializeField, DraggablePoint(true,0.1f)]
		private Vector3 _landingPoint;
		[SerializeField,FormerlySerializedAs("_parkingTime")]
		private float _landingTime;

		[SerializeField]
		private float _unloadingTime;
		[SerializeField]
		private int _maxCountPassenger;

		public float LandingRadius => _landingRadius;
		public Vector3 LandingPoint => _landingPoint;
		public int MaxCountPassenger => _maxCountPassenger;
		public float LandingTime => _landingTime;
		public float UnloadingTime => _unloadingTime;
	}
}
