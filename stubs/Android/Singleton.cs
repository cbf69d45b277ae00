// Stand-in for the Android native plug-in's singleton base: one lazily created object per type.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        static Singleton()
        {
            EngineLoop.Restarting += () => IsDestroyed = false;
        }

        /// <summary>True once the instance has been destroyed (until a new one is made).</summary>
        public static bool IsDestroyed { get; private set; }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    IsDestroyed = false;
                }
                return _instance;
            }
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(this, _instance))
            {
                IsDestroyed = true;
            }
        }
    }
}
