// Stand-in for the Unity engine's scripts: MonoBehaviour with Invoke and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = EngineLoop.Method(this, methodName);
            // An unknown method name is skipped silently here, while Unity logs an error that the
            // method couldn't be called.
            if (m != null)
            {
                EngineLoop.invokes.Add(new Coroutine(this, null, methodName, EngineLoop.now + time, m));
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.Start(new Coroutine(this, routine, null, 0, null));

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.Method(this, methodName);
            return m == null ? null : EngineLoop.Start(new Coroutine(this, (IEnumerator)EngineLoop.Call(this, m), methodName, 0, null));
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string name;
        internal readonly MethodInfo method;
        internal double due;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name, double due, MethodInfo method)
        {
            this.owner = owner;
            this.routine = routine;
            this.name = name;
            this.due = due;
            this.method = method;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
