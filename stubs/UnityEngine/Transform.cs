// Stand-in for the game engine's Transform: a place in the hierarchy with a local position,
// scale and rotation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        /// <summary>Null makes this a root object.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                SetParentQuiet(value);
                gameObject.AwakeTree();
            }
        }

        internal void SetParentQuiet(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
        }

        /// <summary>Finds a child, active or not, by a '/'-separated path of names.</summary>
        public Transform FindChild(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }
}
