/*
 * Plays a coin-reward effect. CreateCrystalls takes crystals from pool 2, scatters them around a
 * start point with Crystall.Spawn, and starts CollectCrystalls. That coroutine pulses and fades
 * the counter label, then sends the crystals one by one into the collector, highest first.
 * AddCoins runs alongside it so the balance rises in step with each flight. Once the last crystal
 * has had time to despawn, the list is emptied, the overlay is hidden and the stored callback is
 * invoked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Менеджер кристаллов
/// </summary>
namespace Tetris
{
    public class CrystallManager : MonoSingleton<CrystallManager>
    {
        #region переменные

        public delegate void Callback();
        /// <summary>
        /// Stored by CreateCrystalls and invoked once at the end of CollectCrystalls; it is called
        /// without a null check, so callers must pass one.
        /// </summary>
        private Callback _callback;

        /// <summary>
        /// Трансформ роидтеля кристаллов
        /// </summary>
        [SerializeField]
        private Transform _crystallsParent;
        private UIPanel _crystallsPanel;

        /// <summary>
        /// Трансформ коллектора кристаллов
        /// </summary>
        [SerializeField]
        private Transform _crystallsCollector;

        /// <summary>
        /// Текстовая метка счетчика монет
        /// </summary>
        [SerializeField]
        private UILabel _counterLabel;
        private TweenAlpha _counterTweenAlpha;
        private TweenScale _counterTweenScale;

        /// <summary>
        /// Радиум разлета кристаллов
        /// </summary>
        [SerializeField]
        private float _range = 500f;
        /// <summary>
        /// Random landing offset for each crystal, each axis in [-_range, _range]; with 500, a
        /// crystal lands anywhere in a 1000 by 1000 square around the parent.
        /// </summary>
        private float _rangeX;
        private float _rangeY;

        /// <summary>
        /// Продолжительность вылета кристалла
        /// </summary>
        [SerializeField]
        private float _spawnDurationMin = 0.2f;
        [SerializeField]
        private float _spawnDurationMax = 0.7f;

        /// <summary>
        /// Кривая вылета кристалла
        /// </summary>
        [SerializeField]
        private AnimationCurve _curveSpawn;

        /// <summary>
        /// Кривая полета кристалла
        /// </summary>
        [SerializeField]
        private AnimationCurve _curveCollect;

        /// <summary>
        /// Период времени между сборами кристаллов
        /// </summary>
        [SerializeField]
        private float _timerBetweenCollect = 0.1f;

        /// <summary>
        /// Коллекция кристаллов
        /// </summary>
        [SerializeField]
        private List<Crystall> _crystallsOnField;
        /// <summary>
        /// Shared scratch reference: CreateCrystalls uses it for the crystal just spawned, and
        /// CollectCrystalls for the highest crystal found.
        /// </summary>
        private Crystall _tmpCrystall;

        /// <summary>
        /// Монет на кристалл
        /// </summary>
        private int _coinsPerCrystall;

        /// <summary>
        /// Дополнительные конечные монеты
        /// </summary>
        private int _endCoinsPerCrystall;

        /// <summary>
        /// Оверлэй фон для затемнения
        /// </summary>
        private GameObject _fadeBackground;
        #endregion

        /// <summary>
        /// Инцализируем менеджер
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Requires that _crystallsParent sits directly under a UIPanel whose alpha shows or
            // hides the whole effect.
            _crystallsPanel = _crystallsParent.parent.GetComponent<UIPanel>();
            _counterTweenAlpha = _counterLabel.GetComponent<TweenAlpha>();
            _counterTweenScale = _counterLabel.GetComponent<TweenScale>();

            // The panel's first child must be the fade overlay.
            _fadeBackground = _crystallsPanel.transform.GetChild(0).gameObject;
        }

        /// <summary>
        /// Создаем кристаллы на поле
        /// </summary>
        /// 
        /// <param name="callback">Возвращаемое значение </param>
        /// <param name="value">Количество монет</param>
        /// <param name="startPosition">Начальная позиция</param>
        /// <param name="count">Кол-во кристаллов</param>
        public void CreateCrystalls(Callback callback, int value, Vector2 startPosition, int count)
        {
            _callback = callback;

            _crystallsPanel.alpha = 1f;
            _fadeBackground.SetActive(true);

            _counterLabel.text = value.ToString();
            _counterTweenAlpha.value = 1f;

            // Integer split of the reward: a value of 23 over a count of 5 gives 4 coins per
            // crystal with 3 left over. AddCoins adds the remainder at the end, so the total stays
            // 23. Count must be nonzero, or this division throws.
            _coinsPerCrystall = value / count;
            _endCoinsPerCrystall = value - (_coinsPerCrystall * count);

            _crystallsParent.position = startPosition;

            for (int i = 0; i < count; i++)
            {
                // Pool 2 is the one Crystall.Despawn returns to, so each crystal taken here goes
                // back after Collect.
                _tmpCrystall = (Crystall)PoolCollection.GetPool(2).GetElement()._script;
                
                _rangeX = Random.Range(-_range, _range);
                _rangeY = Random.Range(-_range, _range);

                _tmpCrystall.Spawn(
                    _crystallsParent,
                    new Vector2(_rangeX, _rangeY),
                    Random.Range(_spawnDurationMin, _spawnDurationMax), 
                    _curveSpawn
                    );

                _crystallsOnField.Add(_tmpCrystall);
            }

            StartCoroutine(CollectCrystalls());
        }

        /// <summary>
        /// Собираем кристаллы
        /// </summary>
        /// <returns></returns>
        private IEnumerator CollectCrystalls()
        {
            _counterTweenScale.ResetToBeginning();
            _counterTweenScale.PlayForward();

            // The 0.6 s wait plus the _spawnDurationMax wait below means every spawn tween, at
            // most _spawnDurationMax long, has finished before Collect reads a crystal's position
            // as its tween start.
            yield return new WaitForSeconds(0.6f);

            _counterTweenAlpha.duration = _spawnDurationMax + 0.5f;
            _counterTweenAlpha.ResetToBeginning();
            _counterTweenAlpha.PlayForward();

            yield return new WaitForSeconds(_spawnDurationMax);

            _tmpCrystall = null;

            // AddCoins runs beside this loop. It waits the same _spawnDurationMax as one flight,
            // then adds coins at _timerBetweenCollect intervals, the same spacing as the
            // collections, with one addition per crystal.
            StartCoroutine(AddCoins(_crystallsOnField.Count));

            // Each inner pass collects the highest crystal once for every uncollected crystal it
            // visits, which can leave some behind. Each pass collects at least one, so Count
            // passes collect all of them. With y values A=1, B=3, C=2: visiting A collects B, B is
            // skipped, and visiting C collects C; A is collected on the second pass.
            for (int i = 0; i < _crystallsOnField.Count; i++)
            {
                foreach (Crystall crystall in _crystallsOnField)
                {
                    if (crystall.IsCollect)
                    {
                        continue;
                    }

                    _tmpCrystall = crystall;

                    // Finds the uncollected crystal with the greatest local y, so crystals leave
                    // from top to bottom.
                    foreach (Crystall tmp in _crystallsOnField)
                    {
                        if (tmp.IsCollect)
                        {
                            continue;
                        }

                        if (tmp.GetPosition.y > _tmpCrystall.GetPosition.y)
                        {
                            _tmpCrystall = tmp;
                        }
                    }

                    yield return new WaitForSeconds(_timerBetweenCollect);
                    // Collect reparents the crystal and sets IsCollect, which excludes it from
                    // later searches, and schedules the crystal's own Despawn after the flight.
                    _tmpCrystall.Collect(_crystallsCollector, _spawnDurationMax, _curveCollect);
                }
            }

            // Waiting _spawnDurationMax + 0.5 s outlasts the last Despawn, which is scheduled at
            // _spawnDurationMax + 0.05 s, before the list is cleared.
            yield return new WaitForSeconds(_spawnDurationMax + 0.5f);

            _crystallsOnField.Clear();

            _fadeBackground.SetActive(false);
            _crystallsPanel.alpha = 0f;

            _callback();
        }

        /// <summary>
        /// Добавляем монеты в общий баланс
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private IEnumerator AddCoins(int count)
        {
            yield return new WaitForSeconds(_spawnDurationMax);

            while (count > 0)
            {
                SoundController.Instance.PlayOneShotClip(10, 9);
                GUIController.Instance.AddCoin(_coinsPerCrystall);

                yield return new WaitForSeconds(_timerBetweenCollect);

                count--;
            }

            // Adds the remainder of the division last, for example 3 coins for 23 split over 5.
            GUIController.Instance.AddCoin(_endCoinsPerCrystall);
        }
    }
}
