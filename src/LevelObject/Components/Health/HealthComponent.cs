/*
 * Keeps a level object's health between zero and the active state's maximum, and sends a
 * HealthChanged event through the global event manager after every change. Activating a state
 * refills health to that state's maximum. In the DamagedByClick state the component also listens
 * for level mouse events and subtracts ClickDamage on each press on its own level object.
 * Deactivating that state removes the listener again.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Health
{
    public class HealthComponent : BaseComponent<HealthComponentState, HealthComponentStateType>,
        IComponentAffectedByArea
    {
        [SerializeField]
        [ReadOnly]
        private float _currentHealth;

        public float CurrentHealth => _currentHealth;

        public Vector3 AffectedPoint => transform.position;

        /// <summary>
        /// Falls back to zero while no state is active, so it can be read before activation.
        /// </summary>
        public float MaximumHealth => CurrentState?.MaximumHealth ?? default;

        public float ClickDamage => CurrentState?.ClickDamage ?? default;

        protected override void Awake()
        {
            base.Awake();
            // Health stays zero until a state activates and sets it to the maximum.
            _currentHealth = default;
        }

        protected override void ActivateCurrentState()
        {
            _currentHealth = CurrentState.MaximumHealth;

            EventManager.Instance.DispatchEvent(new HealthComponentEvent(HealthComponentEventType.HealthChanged, this));

            // Only DamagedByClick subscribes, and DeactivateCurrentState checks the same state
            // type, so the listener is removed under the same condition.
            if (CurrentState.StateType == HealthComponentStateType.DamagedByClick)
            {
                EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            }
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            // Ignores clicks on other level objects and every subtype except MouseDown, so a click
            // counts once, on press.
            if (levelMouseEvent.Target != LevelObject ||
                levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown)
            {
                return;
            }

            Modify(-1f * CurrentState.ClickDamage);
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            if (CurrentState.StateType == HealthComponentStateType.DamagedByClick)
            {
                EventManager.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            }
        }

        public void Modify(float value)
        {
            if (CurrentState == null)
            {
                return;
            }

            // Example: health 30, maximum 100, Modify(-45) gives Clamp(-15, 0, 100) = 0, and
            // Modify(90) from 30 gives 100; the event is sent even when clamping leaves the value
            // unchanged.
            _currentHealth = Mathf.Clamp(_currentHealth + value, 0, CurrentState.MaximumHealth);

            EventManager.Instance.DispatchEvent(new HealthComponentEvent(HealthComponentEventType.HealthChanged, this));
        }
    }
}
