/*
 * Keeps the sorting layer and sorting order of this GameObject's child renderers in step with its
 * world height, so points lower on screen draw in front. Awake gathers the renderers once,
 * subscribes to four event types, assigns the layer and runs a first sort. After that, each
 * handler re-sorts only when the event targets this GameObject and has the one subtype it watches:
 * state changed, passenger moved, runner moved or tween complete. OnDestroy removes the same four
 * listeners.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components;
using Belmera.Game.LevelObject.Components.Passenger;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Tween;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SimpleYSorter : MonoBehaviour
    {
        [SerializeField, SortingLayerSelection]
        private string _sortingLayer;
        [SerializeField, DraggablePoint(true, 0.1f)]
        private Vector3 _sortingPoint;
        [SerializeField]
        private bool _invertOrder;
        /// <summary>
        /// Renderers in this list keep their own sorting layer and order, because both
        /// SetSortingLayer and UpdateSorting skip them.
        /// </summary>
        [SerializeField]
        private List<Renderer> _ignoreRenderers;

        /// <summary>
        /// Filled once in Awake, inactive children included, so renderers added to the hierarchy
        /// later are never sorted. A renderer's index in this list also offsets its sorting order.
        /// </summary>
        private List<Renderer> _renderers;

        private void Awake()
        {
            _renderers = GetComponentsInChildren<Renderer>(true).ToList();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<PassengerComponentEvent>(OnPassengerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TweenComponentEvent>(OnTweenEvent);

            SetSortingLayer();
            UpdateSorting();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target.gameObject != gameObject || levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged) {
                return;
            }
            
            UpdateSorting();
        }
        
        private void OnDestroy()
        {
            // The null-conditional skips the removal when no EventManager instance is returned.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TweenComponentEvent>(OnTweenEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<PassengerComponentEvent>(OnPassengerEvent);
        }

        private void OnPassengerEvent(PassengerComponentEvent passengerComponentEvent)
        {
            if (passengerComponentEvent.Target.gameObject != gameObject || passengerComponentEvent.EventSubtype != PassengerComponentEventType.PassengerMoved) {
                return;
            }
            UpdateSorting();
        }

        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            if (runnerComponentEvent.Target.gameObject != gameObject || runnerComponentEvent.EventSubtype != RunnerComponentEventType.Moved) {
                return;
            }
            UpdateSorting();
        }
        
        private void OnTweenEvent(TweenComponentEvent tweenComponentEvent)
        {
            if (tweenComponentEvent.Target.gameObject != gameObject || tweenComponentEvent.EventSubtype != TweenComponentEventType.TweenComplete) {
                return;
            }
            UpdateSorting();
        }

        private void SetSortingLayer()
        {
            foreach (var renderer in _renderers) {
                if (_ignoreRenderers.Contains(renderer)) {
                    continue;
                }
                renderer.sortingLayerName = _sortingLayer;
            }
        }

        private void UpdateSorting()
        {
            for (var i = 0; i < _renderers.Count; i++) {
                var renderer = _renderers[i];
                if (_ignoreRenderers.Contains(renderer)) {
                    continue;
                }
                // The sorting point is rotated with the object and offset by its position, then
                // its world y is scaled by -100, so higher points get lower orders and draw
                // behind.
                var sortingValue = (transform.rotation * _sortingPoint + transform.position).y * -100;
                // The index offset keeps the renderers of one object in a fixed stack: at world y
                // 1.5 the base is -150, and the renderer at index 2 gets -148, or -152 when
                // _invertOrder is set.
                renderer.sortingOrder = Mathf.RoundToInt(sortingValue) + i * (_invertOrder ? -1 : 1);
            }
        }
    }
}
