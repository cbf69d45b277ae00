// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;

        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        internal object Copy() => MemberwiseClone();

        public static void Destroy(Object obj)
        {
            // Anything other than a GameObject, such as a component, is left untouched in this
            // stub, unlike Unity, which removes a component passed to Destroy.
            if (obj is GameObject go)
            {
                EngineLoop.Destroy(go);
            }
        }

        public static GameObject Instantiate(GameObject original) => EngineLoop.Clone(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => EngineLoop.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject o in EngineLoop.objects)
            {
                if (o.activeInHierarchy && o.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            EngineLoop.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (_active != value)
            {
                _active = value;
                EngineLoop.RefreshTree(transform);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject o in EngineLoop.objects)
            {
                if (o.name == name && o.activeInHierarchy)
                {
                    return o;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, on, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                EngineLoop.Refresh(this);
            }
        }
    }
}
