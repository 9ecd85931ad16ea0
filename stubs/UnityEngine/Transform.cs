// Stand-in for Unity's Transform and Space (UnityEngine): local pose and hierarchy; world pose
// through the parents (scale is not modelled).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => p is null ? lp : p.position + p.rotation * lp;
            set => lp = p is null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // Setting the parent keeps the world pose, as in Unity.
        public Transform parent { get => p; set => SetParent(value, true); }
        public Transform root => p is null ? this : p.root;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            Link(parent);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
        }

        /// <summary>
        /// There is no check against a parent that is this transform or one of its children, which
        /// Unity refuses; such a link would make position and root recurse without end.
        /// </summary>
        internal void Link(Transform parent)
        {
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// For a root object this gives 0, and SetSiblingIndex does nothing; Unity orders a scene's
        /// root objects among themselves.
        /// </summary>
        public int GetSiblingIndex() => p is null ? 0 : p.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (p is null) return;
            p.children.Remove(this);
            p.children.Insert(Mathf.Clamp(index, 0, p.children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        // Self: the vector is in this transform's axes.
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion q, Space relativeTo) => rotation = Normalized(relativeTo == Space.Self ? rotation * q : q * rotation);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = Normalized(q * rotation);
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        // Repeated turns would otherwise let rounding grow.
        static Quaternion Normalized(Quaternion q)
        {
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
    }
}
