/*
 * Keeps per-resource counts and limits in dictionaries and a list of active bonuses, all built in
 * Init with the limits set first. Start subscribes to condition events, starts every condition
 * listening and then announces the level start. A Complete report from any condition makes it
 * check all of them and announce completion once. Each frame with a new left press, it looks at
 * the colliders under the pointer and dispatches a mouse event for the best handler. Level objects
 * are not stored; the scene is searched each time they are read.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Level
{
    /// <summary>
    /// The level: its objects, resource counts and limits, active bonuses and the conditions that
    /// complete it. A mouse press goes to the highest-priority handler under the pointer.
    /// </summary>
    public class Level : SceneSingleton<Level>
    {
        /// <summary>
        /// Added in Init after the limits, so each start count is clamped by its resource's limit.
        /// </summary>
        [SerializeField]
        private List<ResourceValue> _startResources;

        /// <summary>
        /// Each count is cast to int when applied, so a fraction is dropped: 2.7 becomes a limit of
        /// 2.
        /// </summary>
        [SerializeField]
        private List<ResourceValue> _resourceLimits;

        [SerializeField]
        private List<LevelCondition> _levelConditions;

        /// <summary>
        /// These follow the plain conditions in Conditions, and completion needs every condition
        /// from both lists.
        /// </summary>
        [SerializeField]
        private List<CancelableLevelCondition> _cancelableLevelConditions;

        /// <summary>
        /// A resource with no entry reads as a count of 0.
        /// </summary>
        private Dictionary<Resource, float> _resourceCounts;
        /// <summary>
        /// A resource with no entry here has no limit, and its count can rise freely.
        /// </summary>
        private Dictionary<Resource, float> _resourceLimitValues;
        private List<Bonus> _activeBonuses;

        public bool Started { get; private set; }
        public bool Complete { get; private set; }

        /// <summary>
        /// Each read runs a new scene search for active objects, so every lookup below pays for it.
        /// </summary>
        public IEnumerable<LevelObject.LevelObject> LevelObjects => FindObjectsOfType<LevelObject.LevelObject>();

        /// <summary>
        /// Lazy, so each enumeration reads both lists as they are at that moment.
        /// </summary>
        private IEnumerable<LevelCondition> Conditions => _levelConditions.Concat(_cancelableLevelConditions);

        /// <summary>
        /// Example: limit 5 and start count 8 gives a count of 5, because ModifyResourceCount
        /// clamps against the limit that is already set.
        /// </summary>
        protected override void Init()
        {
            _resourceCounts = new Dictionary<Resource, float>();
            _resourceLimitValues = new Dictionary<Resource, float>();
            _activeBonuses = new List<Bonus>();

            foreach (var resourceValue in _resourceLimits)
            {
                // The cast truncates toward zero.
                ModifyResourceLimit(resourceValue.Resource, (int)resourceValue.Count);
            }

            foreach (var resourceValue in _startResources)
            {
                // Each start value also dispatches a CountChanged event, so an EventManager
                // instance must already exist.
                ModifyResourceCount(resourceValue);
            }
        }

        private void Start()
        {
            Started = true;
            // Subscribing before the conditions start means a condition that reports Complete
            // while starting is still heard.
            EventManager.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            foreach (var levelCondition in Conditions)
            {
                levelCondition.StartListen();
            }

            // The start event comes only after every condition is listening.
            EventManager.Instance.DispatchEvent(new LevelEvent(LevelEventType.Start, this));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ?. skips the removal when no EventManager instance is left.
            EventManager.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        }

        private void Update()
        {
            // Only the frame in which the left button goes down counts, not a held button.
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }

            IOnLevelMouseHandler handler = null;
            // OverlapPointAll takes a 2D point, so the z the camera conversion gives is ignored;
            // Camera.main must exist.
            var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            foreach (var collider in Physics2D.OverlapPointAll(point))
            {
                // GetComponentInParent checks the collider's own object first, then its parents.
                var colliderHandler = collider.GetComponentInParent<IOnLevelMouseHandler>();
                // The comparison is strict, so on a tie the handler found first keeps the press.
                // Example: priorities 1, 3, 3 give the first 3.
                if (colliderHandler != null && (handler == null || colliderHandler.GetMouseHandlerPriority() > handler.GetMouseHandlerPriority()))
                {
                    handler = colliderHandler;
                }
            }

            if (handler != null)
            {
                // The event carries only the handler, not the pointer position.
                EventManager.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseDown, handler));
            }
        }

        public float GetResourceCount(Resource resource)
        {
            // A null resource or one never counted gives 0.
            return resource != null && _resourceCounts.TryGetValue(resource, out var count) ? count : 0f;
        }

        public void ModifyResourceCount(ResourceValue resourceValue)
        {
            ModifyResourceCount(resourceValue.Resource, resourceValue.Count);
        }

        /// <summary>
        /// A count never rises above the resource's limit when one is set; lowering it is always
        /// allowed.
        /// </summary>
        public void ModifyResourceCount(Resource resource, float value)
        {
            // Example: count 3, limit 5, value +4 gives 7, then Min gives 5 and Max keeps 5.
            var count = GetResourceCount(resource);
            var newCount = count + value;
            if (value > 0 && _resourceLimitValues.TryGetValue(resource, out var limit))
            {
                // Max keeps a count that is already above a lowered limit. Example: count 6, limit
                // 5, value +2 stays at 6.
                newCount = Mathf.Max(count, Mathf.Min(newCount, limit));
            }

            // A negative value skips the clamp and lowers the count by the full amount. The event
            // is dispatched even when the count does not change, such as at the limit.
            _resourceCounts[resource] = newCount;
            EventManager.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.CountChanged, resource, newCount));
        }

        /// <summary>
        /// Adds to the resource's limit; a resource without one starts from zero.
        /// </summary>
        public void ModifyResourceLimit(Resource resource, int value)
        {
            // TryGetValue leaves limit at 0 when the resource has none. A negative value lowers
            // the limit, but counts already above it stay as they are.
            _resourceLimitValues.TryGetValue(resource, out var limit);
            _resourceLimitValues[resource] = limit + value;
        }

        public IEnumerable<T> GetBonuses<T>() where T : Bonus
        {
            // OfType matches by runtime type, so subclasses of T are included; the result is lazy
            // over the live list.
            return _activeBonuses.OfType<T>();
        }

        public void AddBonus(Bonus bonus)
        {
            // The same bonus may be added more than once; each Remove call then takes out one
            // occurrence.
            _activeBonuses.Add(bonus);
            EventManager.Instance.DispatchEvent(new BonusEvent(BonusEventType.Added, bonus));
        }

        public void RemoveBonus(Bonus bonus)
        {
            // The Removed event is sent only when an occurrence was actually present.
            if (_activeBonuses.Remove(bonus))
            {
                EventManager.Instance?.DispatchEvent(new BonusEvent(BonusEventType.Removed, bonus));
            }
        }

        /// <summary>
        /// Clears the collection and fills it with the objects that carry all the given tags.
        /// </summary>
        public void GetLevelObjectsByTags(IEnumerable<string> tags, ref List<LevelObject.LevelObject> collection)
        {
            // The caller's list is cleared before it is filled, so nothing from an earlier call
            // remains.
            collection.Clear();
            collection.AddRange(LevelObjects.Where(levelObject => levelObject.TagCollection.Contains(tags)));
        }

        public LevelObject.LevelObject GetLevelObjectByTags(IEnumerable<string> tags)
        {
            // The first match depends on the order of the scene search, which is not fixed.
            return LevelObjects.FirstOrDefault(levelObject => levelObject.TagCollection.Contains(tags));
        }

        public LevelObject.LevelObject GetLevelObjectByPrefabId(int prefabId)
        {
            // With duplicate prefab ids, whichever object the search returns first is used.
            return LevelObjects.FirstOrDefault(levelObject => levelObject.PrefabId == prefabId);
        }

        public LevelObject.LevelObject GetLevelObjectByInstanceId(int instanceId)
        {
            return LevelObjects.FirstOrDefault(levelObject => levelObject.InstanceId == instanceId);
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            // The Complete flag makes the level event fire at most once. All conditions are
            // checked only on a Complete report, and nothing here clears Complete later, even on
            // CancelComplete.
            if (Complete || levelConditionEvent.EventSubtype != LevelConditionEventType.Complete ||
                !Conditions.All(levelCondition => levelCondition.IsComplete))
            {
                return;
            }

            Complete = true;
            EventManager.Instance.DispatchEvent(new LevelEvent(LevelEventType.Complete, this));
        }
    }
}
