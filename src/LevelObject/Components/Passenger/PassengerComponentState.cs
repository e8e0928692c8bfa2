/*
 * Holds per-state passenger settings: the local boarding point, the exit point type, the tags a
 * transport must match, and the drop point tags.
 */
using System;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Passenger
{
    [Serializable]
    public class PassengerComponentState : BaseComponentState<PassengerComponentStateType>
    {
        /// <summary>
        /// Local offset that PassengerComponent turns into a world point before the nearness check.
        /// </summary>
        [SerializeField]
        [DraggablePoint(true, 0.1f)]
        private Vector3 _passengerPoint;

        [SerializeField]
        private PassengerExitPointType _exitPointType;

        [SerializeField]
        private TagCollection _transportTags;

        [SerializeField]
        [CoreTag]
        private TagCollection _dropPointTags;

        public PassengerExitPointType ExitPointType => _exitPointType;

        public Vector3 PassengerPoint => _passengerPoint;

        public TagCollection TransportTags => _transportTags;

        public TagCollection DropPointTags => _dropPointTags;
    }
}
