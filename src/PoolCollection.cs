using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Пулы объектов: each pool clones its prefab and reuses the freed clones
/// </summary>
public class PoolCollection : MonoSingleton<PoolCollection>
{
    #region модельные классы

    /// <summary>
    /// Элемент пула: the clone and its copy of the prefab's script
    /// </summary>
    public class PoolElement
    {
        public Transform _transform;
        public MonoBehaviour _script;
        public bool _isFree;
    }

    [Serializable]
    public class Pool
    {
        [SerializeField]
        private int _number;
        public int Number { get { return _number; } }

        /// <summary>
        /// Script on the prefab's root; the prefab may be kept inactive as a template
        /// </summary>
        [SerializeField]
        private MonoBehaviour _prefab;

        /// <summary>
        /// Родитель клонов
        /// </summary>
        [SerializeField]
        private Transform _parent;

        private List<PoolElement> _elements = new List<PoolElement>();

        /// <summary>
        /// Свободный элемент; a new clone when none is free
        /// </summary>
        public PoolElement GetElement()
        {
            PoolElement element = _elements.Find(e => e._isFree);
            if (element == null)
            {
                GameObject clone = Object.Instantiate(_prefab.gameObject, _parent);
                clone.SetActive(true);
                element = new PoolElement();
                element._transform = clone.transform;
                element._script = (MonoBehaviour)clone.GetComponent(_prefab.GetType());
                _elements.Add(element);
            }
            element._isFree = false;
            return element;
        }

        /// <summary>
        /// Возвращаем элемент в пул
        /// </summary>
        public void FreeElement(Transform elementTransform)
        {
            PoolElement element = _elements.Find(e => e._transform == elementTransform);
            element._isFree = true;
        }
    }
    #endregion

    #region переменные

    [SerializeField]
    private Pool[] _pools;
    #endregion

    /// <summary>
    /// Пул по его номеру
    /// </summary>
    public static Pool GetPool(int number)
    {
        return Array.Find(Instance._pools, p => p.Number == number);
    }
}
