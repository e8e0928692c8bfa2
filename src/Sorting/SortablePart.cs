/*
 * Marks a piece of a level object as one unit in the scene-wide depth sort. On enable it registers
 * with the Sorter and on disable it unregisters. It also hands the Sorter the renderers it owns,
 * and the Sorter orders those renderers by the part's world height.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortablePart : MonoBehaviour, IComparable<SortablePart>
    {
        [SerializeField]
        private List<Vector3> _corners;

        public List<Vector3> Corners
        {
            get => _corners;
            // Assignments are ignored in play mode, so corners can only be changed outside it.
            set {
                if (Application.isPlaying) {
                    return;
                }
                _corners = value;
            }
        }

        public List<Renderer> AffectedRenderers { get; private set; }

        public int CompareTo(SortablePart other)
        {
            if (this == other) {
                return 0;
            }

            // A higher y compares as smaller, so the Sorter handles higher parts first. Equal
            // heights compare as equal.
            if (transform.position.y < other.transform.position.y) {
                return 1;
            }

            if (transform.position.y > other.transform.position.y) {
                return -1;
            }

            return 0;
        }

        private Vector3 LeftCorner => transform.TransformPoint(_corners[0]);
        private Vector3 DownCorner => transform.TransformPoint(_corners[2]);
        private Vector3 RightCorner => transform.TransformPoint(_corners[3]);
        private Vector3 UpCorner => transform.TransformPoint(_corners[1]);

        private void Awake()
        {
            AffectedRenderers = new List<Renderer>();
            var renderers = GetComponentsInChildren<Renderer>(true);
            foreach (var r in renderers) {
                // Only renderers on the LevelObjects layer are taken. Of those, only renderers
                // whose nearest SortablePart is this one are kept, and that search includes the
                // renderer's own object. This way a nested part keeps its renderers to itself.
                if (r.sortingLayerName != "LevelObjects") {
                    continue;
                }
                var component = r.gameObject.GetComponentInParent<SortablePart>();
                if (component != this) {
                    continue;
                }
                
                AffectedRenderers.Add(r);
            }
        }

        private void OnEnable()
        {
            SceneSingleton<Sorter>.Instance.AddSortablePart(this);
        }

        private void OnDisable()
        {
            if (SceneSingleton<Sorter>.Instance != null) {
                SceneSingleton<Sorter>.Instance.RemoveSortablePart(this);
            }
        }
    }
}
