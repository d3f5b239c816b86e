// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy of local positions,
// rotations and scales, with world positions worked out through the parents.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Keeps the local values, so the world ones follow the new parent.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position, rotation and scale and changes the
            // local ones; this stub keeps the local ones instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent ? parent.TransformPoint(inParent) : inParent;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(localRotation) * ((parent ? parent.InverseTransformPoint(point) : point) - localPosition);
            return new(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This is a settable field here, while Unity's rect is read-only and worked out from the
        /// anchors and size.
        /// </summary>
        public Rect rect;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new(value.x, value.y, localPosition.z);
        }
    }
}
