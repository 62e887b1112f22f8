// Stand-in for the Unity engine: Transform, the hierarchy and a child's position following its parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 euler;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only a direct child's name is matched; Unity's Find also follows a path such as "a/b"
        /// down the hierarchy.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.name == childName);

        public Vector3 localEulerAngles
        {
            // Gives back the angles as last set, so -90 stays -90, where Unity reads them from the
            // rotation and gives 270.
            get => euler;
            set { euler = value; localRot = Quaternion.Euler(value); }
        }

        public Quaternion localRotation
        {
            get => localRot;
            set { localRot = value; euler = value.eulerAngles; }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy, wasLive = gameObject.live;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.isAsset) Engine.AddRoot(gameObject);
            // Position and rotation are kept but scale is not, so under a scaled parent the world
            // size changes, unlike Unity, which adjusts the local scale too.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (!gameObject.live) return;
            if (!wasLive || (!wasActive && gameObject.activeInHierarchy)) Engine.AwakeTree(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.DisableTree(gameObject);
        }

        internal override void CopyTo(Component clone)
        {
            var t = (Transform)clone;
            t.localPosition = localPosition;
            t.localRotation = localRot;
            t.euler = euler;
            t.localScale = localScale;
        }
    }
}
