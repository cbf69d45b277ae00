// Stand-in for the Unity engine's Transform: hierarchy, positions (rotation and scale ignored), a rotation of its own.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 euler;
        private Transform _parent;

        public Vector3 localPosition;

        public Vector3 localScale = Vector3.one;

        /// <summary>Reparenting keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 pos = position;
                Attach(value);
                position = pos;
                EngineLoop.RefreshTree(this);
            }
        }

        /// <summary>The parent's position plus localPosition; rotation and scale are ignored.</summary>
        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent is null ? value : value - _parent.position; }
        }

        public Quaternion rotation => new Quaternion(euler);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Angles are summed per axis here, where Unity composes rotations in local space, so
            // results match only for turns about a single axis.
            euler += new Vector3(xAngle, yAngle, zAngle);
        }

        internal void Attach(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public struct Quaternion
    {
        private readonly Vector3 _euler;

        internal Quaternion(Vector3 euler)
        {
            _euler = euler;
        }

        public Vector3 eulerAngles => new Vector3(Wrap(_euler.x), Wrap(_euler.y), Wrap(_euler.z));

        private static float Wrap(float degrees)
        {
            float d = degrees % 360f + (degrees < 0f ? 360f : 0f);
            return d >= 360f ? 0f : d;
        }
    }
}
