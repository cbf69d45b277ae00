using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind scripts: Instance finds the live component lazily, so the
/// order of Awake does not matter, and Init runs once per object.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    #region переменные

    private static T _instance;
    private bool _isInitialized;

    /// <summary>
    /// The live instance; looked up again when the cached one is destroyed (a scene reload)
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance != null)
                {
                    _instance.InitOnce();
                }
            }
            return _instance;
        }
    }
    #endregion

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }
        InitOnce();
    }

    /// <summary>
    /// Иньциализация, один раз на объект
    /// </summary>
    public virtual void Init()
    {
    }

    private void InitOnce()
    {
        // Flagged first, so an Init that reaches Instance again does not run twice.
        if (!_isInitialized)
        {
            _isInitialized = true;
            Init();
        }
    }
}
