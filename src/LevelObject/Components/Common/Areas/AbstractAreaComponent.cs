/*
 * Sorts level objects that carry a TAffectedComponent into those inside and those outside a set of
 * circular areas from the current state, and exposes the matching components to subclasses.
 * Activating the state subscribes to level object state changes and runner moves. When activation
 * completes, both sets are cleared and every level object in the level is classified again. Each
 * classification moves one object into the inside or the outside set and then calls
 * OnAreasChanged. The first component lookup for each level object is cached and reused on later
 * calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
    using Game.Level;
    using Runner;

    public abstract class AbstractAreaComponent<TComponentState, TAffectedComponent> : BaseComponent<TComponentState, AbstractAreaComponentStateType> where TComponentState : AbstractAreaComponentState where TAffectedComponent : IComponentAffectedByArea, IBaseComponent
    {
        /// <summary>
        /// Holds the result of the first GetComponent call per level object, whether or not a
        /// component was found; later lookups read from here.
        /// </summary>
        private Dictionary<LevelObject, TAffectedComponent> _componentsByLevelObjects;
        /// <summary>
        /// CheckLevelObject adds an object to one of these two sets and removes it from the other,
        /// so an object is never in both at once.
        /// </summary>
        private HashSet<LevelObject> _affectedLevelObjectsInAreas;
        private HashSet<LevelObject> _affectedLevelObjectsOutsideAreas;

        /// <summary>
        /// AllObjects yields inside objects first, then outside ones; AllObjectsInsideArea yields
        /// only the first loop and AllObjectsOutsideArea only the second. The sets are read lazily,
        /// when the sequence is enumerated.
        /// </summary>
        protected IEnumerable<TAffectedComponent> AffectedComponents
        {
            get
            {
                if (CurrentState.StateType == AbstractAreaComponentStateType.AllObjects || CurrentState.StateType == AbstractAreaComponentStateType.AllObjectsInsideArea)
                {
                    foreach (var affectedLevelObject in _affectedLevelObjectsInAreas)
                    {
                        var component = GetAffectedComponentOfLevelObject(affectedLevelObject);
                        if (component == null)
                        {
                            continue;
                        }
                        yield return component;
                    }
                }
                
                if (CurrentState.StateType == AbstractAreaComponentStateType.AllObjectsOutsideArea || CurrentState.StateType == AbstractAreaComponentStateType.AllObjects)
                {
                    foreach (var affectedLevelObject in _affectedLevelObjectsOutsideAreas)
                    {
                        var component = GetAffectedComponentOfLevelObject(affectedLevelObject);
                        if (component == null)
                        {
                            continue;
                        }
                        yield return component;
                    }
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _componentsByLevelObjects = new Dictionary<LevelObject, TAffectedComponent>();
            _affectedLevelObjectsInAreas = new HashSet<LevelObject>();
            _affectedLevelObjectsOutsideAreas = new HashSet<LevelObject>();
        }

        protected override void ActivateCurrentState()
        {
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
        }

        protected override void DeactivateCurrentState()
        {
            // The null-conditional lets deactivation finish when no EventManager instance is
            // available.
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
        }

        protected override void OnActivationComplete()
        {
            // Clearing first drops memberships left from an earlier state before all objects are
            // checked against the new areas and tags.
            _affectedLevelObjectsInAreas.Clear();
            _affectedLevelObjectsOutsideAreas.Clear();
            CheckAllLevelObjects();
        }

        /// <summary>
        /// Called after every single classification, even when the object's set membership did not
        /// change.
        /// </summary>
        protected virtual void OnAreasChanged()
        {
        }
        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged)
            {
                return;
            }

            CheckLevelObject(levelObjectEvent.Target);
        }
        
        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            if (runnerComponentEvent.EventSubtype != RunnerComponentEventType.Moved)
            {
                return;
            }

            // The area centres are relative to this object's transform, so when this object moves
            // every object must be checked again. When any other runner moves, only that object is
            // checked.
            if (runnerComponentEvent.Target.LevelObject == LevelObject)
            {
                CheckAllLevelObjects();
            }
            else
            {
                CheckLevelObject(runnerComponentEvent.Target.LevelObject);
            }
        }
        
        private TAffectedComponent GetAffectedComponentOfLevelObject(LevelObject levelObject)
        {
            if (!_componentsByLevelObjects.ContainsKey(levelObject))
            {
                _componentsByLevelObjects.Add(levelObject, levelObject.GetComponent<TAffectedComponent>());
            }

            return _componentsByLevelObjects[levelObject];
        }

        private void CheckAllLevelObjects()
        {
            foreach (var levelObject in SceneSingleton<Level>.Instance.LevelObjects)
            {
                CheckLevelObject(levelObject);
            }
        }

        private void CheckLevelObject(LevelObject levelObject)
        {
            var component = GetAffectedComponentOfLevelObject(levelObject);
            
            // An object skipped here keeps whatever set membership it already had.
            if (component == null || !component.Active || CurrentState == null)
            {
                return;
            }

            // Objects whose tags share nothing with the state's affected tags are ignored.
            if (!CurrentState.AffectedObjectsTags.HasIntersection(component.LevelObject.TagCollection))
            {
                return;
            }

            if (PointIsInAreas(component.AffectedPoint))
            {
                _affectedLevelObjectsInAreas.Add(levelObject);
                _affectedLevelObjectsOutsideAreas.Remove(levelObject);
            }
            else
            {
                _affectedLevelObjectsOutsideAreas.Add(levelObject);
                _affectedLevelObjectsInAreas.Remove(levelObject);
            }
            
            OnAreasChanged();
        }

        private bool PointIsInAreas(Vector3 point)
        {
            // Each centre is rotated by this object's rotation and offset by its position. For
            // example, a centre at (1,0,0) on an unrotated object at (10,0,0) gives (11,0,0); with
            // radius 2, a point at (12.5,0,0) is 1.5 away and counts as inside. The test is
            // strict, so a point exactly on the radius is outside.
            return CurrentState.Areas.Any(area => Vector3.Distance(point, transform.rotation * area.AreaCenter + transform.position) < area.AreaRadius);
        }
    }
}
