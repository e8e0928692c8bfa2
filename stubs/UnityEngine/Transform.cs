// Stand-in for the Unity engine: Transform (parent hierarchy, local and world position and rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 _localPosition;

        [SerializeField]
        private Quaternion _localRotation = Quaternion.identity;

        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }


        public Vector3 position
        {
            get => ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = ReferenceEquals(_parent, null)
                ? value
                : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // Moves the point by rotation and position only: this stub has no scale, unlike Unity,
            // whose TransformPoint also applies the transform's scale.
            return rotation * point + position;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent))
            {
                return;
            }
            for (var ancestor = p; !ReferenceEquals(ancestor, null); ancestor = ancestor._parent)
            {
                if (ReferenceEquals(ancestor, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Scene.OnActivityChanged(gameObject, wasActive);
        }

        // Re-links the hierarchy keeping local values, with no messages.
        internal void SetParentRaw(Transform p)
        {
            if (!ReferenceEquals(_parent, null))
            {
                _parent.Children.Remove(this);
            }
            _parent = p;
            if (!ReferenceEquals(p, null))
            {
                p.Children.Add(this);
            }
        }
    }
}
