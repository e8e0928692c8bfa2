/*
 * Produces level objects. At the end of each cycle it takes cached instances of every prefab in
 * the state, places them on the waypoints in turn, sets their level object state and sends
 * Produced. It then stops its timer. In ContinuousProducingWithoutWaitGathering it starts the next
 * cycle at once. In the other modes it tracks the batch and restarts once every tracked object is
 * disabled, except in OneTimeProducing. Speed is the product of the level's
 * ObjectProducerSpeedBonus values that affect this object, recomputed on activation and on
 * matching bonus events.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer.Waypoint;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ObjectProducerWaypointComponent))]
    public class ObjectProducerComponent : BaseProducerComponent<ObjectProducerComponentState>
    {
        private ObjectProducerWaypointComponent _waypointComponent;
        /// <summary>
        /// Holds the current batch; items leave it as they are disabled.
        /// </summary>
        private HashSet<GameObject> _producedObjects;

        public IEnumerable<ProducedObjectDescription> ObjectsToBeProduced()
        {
            // Returns null while no state is active.
            return CurrentState?.Objects;
        }

        protected override void Awake()
        {
            base.Awake();

            _producedObjects = new HashSet<GameObject>();
            _waypointComponent = GetComponent<ObjectProducerWaypointComponent>();
        }

        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();

            EventManager.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);

            // Computed here so bonuses already on the level count from the start.
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();

            EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Their disabling is no longer heard, and reactivation starts a new cycle anyway.
            _producedObjects.Clear();
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ObjectProducerSpeedBonus objectProducerSpeedBonus))
            {
                return;
            }

            // Bonuses that do not affect this level object leave the speed unchanged.
            if (objectProducerSpeedBonus == null || !objectProducerSpeedBonus.IsLevelObjectAffected(LevelObject))
            {
                return;
            }

            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // Starts from 1 and multiplies in each affecting bonus: bonuses 1.5 and 2 give 3, none
            // gives 1; without a level instance it stays 1 and the animator is not updated.
            SpeedModifier = 1f;

            if (Level.Level.Instance == null)
            {
                return;
            }

            var objectProducerSpeedBonuses = Level.Level.Instance.GetBonuses<ObjectProducerSpeedBonus>();

            foreach (var objectProducerSpeedBonus in objectProducerSpeedBonuses)
            {
                if (objectProducerSpeedBonus.IsLevelObjectAffected(LevelObject))
                {
                    SpeedModifier *= objectProducerSpeedBonus.SpeedModifier;
                }
            }

            base.RefreshResultSpeedBonus();
        }

        protected override void StartProducing()
        {
            base.StartProducing();

            // Before the level starts the base does not produce; the level Start event calls again.
            if (Level.Level.Instance != null && Level.Level.Instance.Started)
            {
                EventManager.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.StartProduce, this));
            }
        }

        protected override void Produce()
        {
            // The enumerator is moved to the first waypoint before the loop, so the loop expects
            // an active waypoint state with at least one waypoint.
            var waypointEnumerator = _waypointComponent.Waypoints.GetEnumerator();

            waypointEnumerator.MoveNext();

            foreach (var producedObject in CurrentState.Objects)
            {
                var producedObjectInstance =
                    PrefabsCache.Instance.GetCachedInstanceForPrefab(
                        producedObject.ProducedObject.GetComponent<CachablePrefab>(), transform.parent);

                // Objects go onto waypoints in order and wrap around, so three objects on two
                // waypoints land on the first, second, then first again.
                producedObjectInstance.transform.position = waypointEnumerator.Current.Position;

                // Tracked so OnLevelObjectEvent knows when the whole batch is gone.
                _producedObjects.Add(producedObjectInstance);

                var levelObject = producedObjectInstance.GetComponent<LevelObject>();

                if (levelObject != null)
                {
                    levelObject.CurrentStateName = producedObject.LevelObjectStateName;
                }

                if (!waypointEnumerator.MoveNext())
                {
                    // Wraps back to the first waypoint when the list runs out.
                    waypointEnumerator.Reset();
                    waypointEnumerator.MoveNext();
                }
            }

            EventManager.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.Produced, this));

            // Production pauses after each batch; in the waiting modes OnLevelObjectEvent restarts
            // it.
            StopProducing();

            if (CurrentState?.StateType == BaseProducerComponentStateType.ContinuousProducingWithoutWaitGathering)
            {
                // Forgets the batch so its later disabling cannot cause an extra restart.
                _producedObjects.Clear();

                StartProducing();
            }
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Reacts only to disabling of objects from the current batch.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.Disabled ||
                !_producedObjects.Contains(levelObjectEvent.Target.gameObject))
            {
                return;
            }

            _producedObjects.Remove(levelObjectEvent.Target.gameObject);

            // Restarts only when the last tracked object is disabled; one-time producers never
            // restart.
            if (_producedObjects.Count == 0 && CurrentState != null &&
                CurrentState.StateType != BaseProducerComponentStateType.OneTimeProducing)
            {
                StartProducing();
            }
        }
    }
}
