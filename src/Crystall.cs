using UnityEngine;

/// <summary>
/// Кристалл
/// </summary>
public class Crystall : MonoBehaviour
{
    #region переменные

    private Transform _transform;
    private TweenPosition _tweenPosition;

    public Vector3 GetPosition { get { return _transform.localPosition; } }
    public bool IsCollect { set; get; }
    #endregion

    /// <summary>
    /// Инциализируем
    /// </summary>
    private void Start ()
    {
        Initialize();
	}

    /// <summary>
    /// Иньициализация скрипта
    /// </summary>
    private void Initialize()
    {
        // The transform and tween are cached once; Spawn calls this itself in case it runs before
        // Start.
        _transform = transform;
        _tweenPosition = _transform.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Спавним кристалл
    /// </summary>
    /// <param name="parent">Трансформ родителя</param>
    /// <param name="endPosition">Позиция в которой должен быть кристалл </param>
    /// <param name="duration">Длительность перемещения </param>
    /// <param name="curve">Кривая перемещения </param>
    public void Spawn(Transform parent, Vector2 endPosition, float duration, AnimationCurve curve)
    {
        if (_transform == null)
        {
            Initialize();
        }

        IsCollect = false;

        _transform.parent = parent;
        // NGUI has to be told the parent changed, or the sprite keeps drawing under its old panel.
        _transform.GetComponent<UISprite>().ParentHasChanged();
        _transform.localScale = Vector3.one;

        // The tween starts at the parent's origin, so every crystal flies out from the spawn
        // point.
        _tweenPosition.from = Vector3.zero;
        _tweenPosition.to = endPosition;
        _tweenPosition.animationCurve = curve;
        _tweenPosition.duration = duration;
        _tweenPosition.ResetToBeginning();
        _tweenPosition.PlayForward();
    }

    /// <summary>
    /// Собираем кристалл со слоя
    /// </summary>
    /// <param name="parentEndPosition">Трансформ родителя конечной точки</param>
    /// <param name="duration">Длительность движения</param>
    /// <param name="curve">Кривая движения</param>
    public void Collect(Transform parentEndPosition, float duration, AnimationCurve curve)
    {
        // Reparenting to the collector and tweening to zero makes the crystal fly to the counter,
        // wherever the collector sits.
        _transform.parent = parentEndPosition;
        IsCollect = true;

        _tweenPosition.from = _transform.localPosition;
        _tweenPosition.to = Vector3.zero;
        _tweenPosition.animationCurve = curve;
        _tweenPosition.duration = duration;
        _tweenPosition.ResetToBeginning();
        _tweenPosition.PlayForward();

        // Despawn waits 0.05 s past the tween length so the flight ends before the crystal goes
        // back to the pool.
        Invoke("Despawn", duration + 0.05f);
    }

    /// <summary>
    /// Скрытие обьекта в пуле
    /// </summary>
    public void Despawn()
    {
        // Moved far off screen before it is freed, since pooled objects stay active.
        _transform.localPosition = new Vector3(10000f, 10000f, 10000f);
        PoolCollection.GetPool(2).FreeElement(_transform);
    }
}
