/*
 * Sorts the whole scene by depth. In play mode a coroutine reruns RefreshSorting every 0.1 seconds
 * and gives the renderers of all registered SortableParts consecutive sorting orders, from the
 * highest part down to the lowest.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class Sorter : SceneSingleton<Sorter>
    {
        private Coroutine _updateCoroutine;
        
        private List<SortablePart> _sortableParts;

        protected override void Init()
        {
            _sortableParts = new List<SortablePart>();

            if (!Application.isPlaying) {
                return;
            }

            _updateCoroutine = StartCoroutine(SortLevelObjects());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_updateCoroutine != null) {
                StopCoroutine(_updateCoroutine);
            }
        }

        public void AddSortablePart(SortablePart sortablePart)
        {
            // Duplicate registrations are ignored, so each part is ordered once per pass.
            if (!_sortableParts.Contains(sortablePart)) {
                _sortableParts.Add(sortablePart);
            }
        }

        public void RemoveSortablePart(SortablePart sortablePart)
        {
            if (_sortableParts.Contains(sortablePart)) {
                _sortableParts.Remove(sortablePart);
            }
        }

        private IEnumerator SortLevelObjects()
        {
            var wait = new WaitForSeconds(0.1f);
            while (true) {
                RefreshSorting();
                yield return wait;
            }
        }

        private void RefreshSorting()
        {
            // Works on a copy, so picked parts can be removed without touching the registry.
            var parts = new List<SortablePart>(_sortableParts);
            var sortIndex = 0;
            // This is a selection sort in which each pass takes the highest remaining part. For
            // example, a part at y 3 with two renderers and a part at y 1 with one renderer get
            // orders 0 and 1, then 2.
            while (parts.Count > 0) {
                SortablePart current = parts[0];
                foreach (var part in parts) {
                    if (part.CompareTo(current) < 0) {
                        current = part;
                    }
                }

                // Inactive parts are still removed but use up no indices.
                if (current.isActiveAndEnabled) {
                    foreach (var r in current.AffectedRenderers) {
                        r.sortingOrder = sortIndex;
                        sortIndex++;
                    }
                }
                parts.Remove(current);
            }
        }

    }
}
