// Stand-in for the Unity engine's player loop (host handle, not a Unity name): frames, magic methods, scenes, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Coroutine> invokes = new List<Coroutine>();
        internal static double now;
        private static int _frame;
        private static bool _building;
        private static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static event Action Restarting;

        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static void RegisterScene(int index, Action builder)
        {
            _scenes[index] = builder;
        }

        public static void Frame()
        {
            _frame++;
            // Game time advances by a fixed 1/60 s times Time.timeScale per frame, not by measured
            // frame time as in Unity; Run(1) is thus 60 frames, from ceil(60 - 0.001).
            now += Time.timeScale / 60.0;
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.on && !b.started && !b.destroyed)
                {
                    b.started = true;
                    // A Start returning IEnumerator is only invoked, so its body never runs; Unity
                    // would run it as a coroutine.
                    Call(b, "Start");
                }
            }
            // Only Start, Update and LateUpdate run each frame here: FixedUpdate, OnGUI and
            // physics messages are never sent.
            CallAll("Update");
            foreach (Coroutine i in invokes.ToArray())
            {
                if (Due(i) && invokes.Remove(i))
                {
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine r in routines.ToArray())
            {
                if (Due(r) && r.frame < _frame && routines.Contains(r))
                {
                    Step(r);
                }
            }
            CallAll("LateUpdate");
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Ceiling(seconds * 60.0 - 1e-3)); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Restart()
        {
            DestroyAll();
            now = 0;
            _frame = 0;
            Time.timeScale = 1f;
            Input.Reset();
            Restarting?.Invoke();
        }

        internal static void LoadScene(int index)
        {
            DestroyAll();
            _building = true;
            _scenes[index]();
            _building = false;
            foreach (GameObject o in objects.ToArray())
            {
                o.components.ToList().ForEach(Refresh);
            }
        }

        internal static void Refresh(Component c)
        {
            if (_building || c.destroyed || !(c is MonoBehaviour b))
            {
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool on = b.gameObject.activeInHierarchy && b.enabled && !b.destroyed;
            if (on != b.on)
            {
                b.on = on;
                Call(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(Transform t)
        {
            t.gameObject.components.ToList().ForEach(Refresh);
            t.children.ToList().ForEach(RefreshTree);
        }

        internal static void Destroy(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }
            List<GameObject> tree = Tree(root.transform).ToList();
            List<MonoBehaviour> scripts = tree.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in scripts.Where(b => b.on))
            {
                b.on = false;
                Call(b, "OnDisable");
            }
            foreach (MonoBehaviour b in scripts.Where(b => b.awoken))
            {
                Call(b, "OnDestroy");
            }
            root.transform.Attach(null);
            foreach (GameObject o in tree)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(original, map);
            root.name = original.name + "(Clone)";
            if (parent is null)
            {
                root.transform.localPosition = original.transform.position;
            }
            root.transform.Attach(parent);
            // Unity copies only serialized fields; here every field of the script classes is
            // walked, objects inside the cloned tree are re-pointed to their copies, and 1-D
            // arrays and generic lists become new collections.
            foreach (object copy in map.Values.Where(v => v is Component && !(v is Transform)).ToList())
            {
                CopyFields(copy, copy.GetType(), map);
            }
            RefreshTree(root.transform);
            return root;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[(type, name)] = m;
            }
            return m;
        }

        internal static MethodInfo Method(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null)
            {
                Debug.LogError(b.GetType().Name + "." + name + " not found");
            }
            return m;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m)
        {
            // As in Unity, an exception in a script is logged and the loop goes on.
            try
            {
                return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return null;
            }
        }

        internal static Coroutine Start(Coroutine r)
        {
            routines.Add(r);
            Step(r);
            return r;
        }

        private static void Step(Coroutine r)
        {
            r.frame = _frame;
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (more)
            {
                // Only WaitForSeconds delays; any other yield, including a nested coroutine or
                // WaitUntil, just waits one frame, unlike Unity.
                r.due = r.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
            }
            else
            {
                routines.Remove(r);
            }
        }

        private static bool Due(Coroutine r)
        {
            if (r.owner.destroyed)
            {
                routines.Remove(r);
                invokes.Remove(r);
                return false;
            }
            // A coroutine of an inactive object is held and resumes once it is active again,
            // whereas deactivation in Unity stops its coroutines.
            return r.owner.gameObject.activeInHierarchy && now + 1e-5 >= r.due;
        }

        private static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m != null)
            {
                Call(b, m);
            }
        }

        private static void CallAll(string name)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b.on && b.started && !b.destroyed)
                {
                    Call(b, name);
                }
            }
        }

        private static List<MonoBehaviour> Scripts() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        private static IEnumerable<GameObject> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t.gameObject);

        private static void DestroyAll()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent is null).ToList())
            {
                Destroy(o);
            }
            routines.Clear();
            invokes.Clear();
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.euler = from.euler;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.Copy();
                k.awoken = k.on = k.started = false;
                copy.Attach(k);
                map[c] = k;
            }
            foreach (Transform child in from.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(to);
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        private static void CopyFields(object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t.Namespace != typeof(Object).Namespace && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, Copy(f.GetValue(target), map));
                }
            }
        }

        private static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is Object && map.TryGetValue(v, out object m))
            {
                return m;
            }
            if (v is Array a && a.Rank == 1)
            {
                Array b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++)
                {
                    b.SetValue(Copy(a.GetValue(i), map), i);
                }
                return b;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                {
                    l.Add(Copy(e, map));
                }
                return l;
            }
            return v;
        }
    }
}
