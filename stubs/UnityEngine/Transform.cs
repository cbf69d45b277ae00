// Stand-in for the Unity engine's Transform: hierarchy, position and scale, rotation about z only (all the game turns).
using System;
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

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 pos = position, scale = LossyScale;
                float angle = Angle;
                Attach(value);
                localPosition = value is null ? pos : value.InverseTransformPoint(pos);
                localScale = value is null ? scale : Divide(scale, value.LossyScale);
                euler.z += angle - Angle;
                EngineLoop.RefreshTree(this);
            }
        }

        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation => new Quaternion(new Vector3(0f, 0f, Angle));

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            euler += new Vector3(xAngle, yAngle, zAngle);
        }

        internal void Attach(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        private float Angle => euler.z + (_parent is null ? 0f : _parent.Angle);

        private Vector3 LossyScale => _parent is null ? localScale : Multiply(localScale, _parent.LossyScale);

        private Vector3 TransformPoint(Vector3 p) => position + Turn(Multiply(p, LossyScale), Angle);

        private Vector3 InverseTransformPoint(Vector3 p) => Divide(Turn(p - position, -Angle), LossyScale);

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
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
