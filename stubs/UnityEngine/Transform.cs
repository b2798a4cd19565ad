// Stand-in for the Unity engine (UnityEngine), which can't be had here: Transform and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position in the hierarchy. World position is the parent's world position plus the local one
    /// (scale and rotation are not composed into positions); rotation is composed.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTransform, null) ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent => parentTransform;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.parentTransform, null))
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the local values (every caller passes worldPositionStays false).</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                Engine.RemoveRef(parentTransform.children, this);
            }
            parentTransform = p;
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Add(this);
            }
            Engine.AwakeTree(gameObject);
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string name)
        {
            // Only a direct child's exact name matches here. Unity's Transform.Find also takes a
            // slash-separated path to a deeper descendant.
            foreach (Transform child in children)
            {
                if (!child.destroyed && child.gameObject.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void SetAsLastSibling()
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                Engine.RemoveRef(parentTransform.children, this);
                parentTransform.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
