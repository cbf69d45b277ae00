/*
 * Runs a hidden debug panel for tuning the field size and speeds. Init copies the current
 * WorldManager values into InitialVariables and writes them to the saves when the FIELD_COLUMNS
 * key is missing. LoadAllData then reads the saves back into the inputs and into WorldManager, so
 * saved values override the scene values on every start. Each On* input handler parses
 * UIInput.current, saves the value and applies it to WorldManager at once, and OnCloseSettings
 * rebuilds the field. OnOpenSettings counts taps to open the panel in test builds, or the Heyzap
 * mediation test once in release builds.
 */
using UnityEngine;
using System;

/// <summary>
/// Класс открытия Дебаг настроек
/// </summary>
namespace Tetris
{
    public class DebugSettings : MonoSingleton<DebugSettings>
    {
        #region ограничения

        /// <summary>
        /// Кол-во столбцов поля
        /// </summary>
        [SerializeField]
        private UIInput _fieldColumnsInput;

        /// <summary>
        /// Кол-во строк поля
        /// </summary>
        [SerializeField]
        private UIInput _fieldRowsInput;

        /// <summary>
        /// Стартовая скорость
        /// </summary>
        [SerializeField]
        private UIInput _speedInitialInput;

        /// <summary>
        /// Скорость увеличения старт
        /// </summary>
        [SerializeField]
        private UIInput _speedIncreaseStartInput;

        /// <summary>
        /// Скорость увеличения
        /// </summary>
        [SerializeField]
        private UIInput _speedIncreseStepsInput;

        /// <summary>
        /// Скорость максимальная
        /// </summary>
        [SerializeField]
        private UIInput _speedMaxInput;

        /// <summary>
        /// Скорость добавочное значение
        /// </summary>
        [SerializeField]
        private UIInput _speedAdditionValueInput;

        /// <summary>
        /// Save keys for the tuned values; each is written in InitialiseAllData and in the matching
        /// On* handler, and read in LoadAllData.
        /// </summary>
        public const string FIELD_COLUMNS = "FieldColumns";
        public const string FIELD_ROWSS = "FieldROWS";
        public const string SPEED_INITIAL = "SpeedInitial";
        public const string SPEED_INCREASE_START = "SpeedIncreaseStart";
        public const string SPEED_INCREASE_STEPS = "SpeedIncreaseSteps";
        public const string SPEED_MAX = "SpeedMax";
        public const string SPEED_ADDITION_VALUE = "SpeedAdditionValue";

        /// <summary>
        /// Key of the flag recording that the mediation test was already opened in a release build:
        /// it is set to 1 once shown and reset to 0 by InitialiseAllData.
        /// </summary>
        public const string RELEASE_BUILD = "ReleaseBuild";

        /// <summary>
        /// Last accepted value of each setting; a failed parse in a handler leaves the previous
        /// value in place.
        /// </summary>
        private int _fieldColumns;
        private int _fieldRows;
        private float _speedInitial;
        private int _speedIncreaseStart;
        private int _speedIncreseSteps;
        private float _speedMax;
        private float _speedAdditionValue;
        #endregion

        /// <summary>
        /// Parent object of the inputs, found from _fieldColumnsInput in Init; shown and hidden as
        /// the settings window.
        /// </summary>
        private GameObject _mainPanel;

        private bool _isReleaseBuildMediationtest;

        /// <summary>
        /// Taps counted by OnOpenSettings; OpenSettingsCoroutine sets it back to 0 three seconds
        /// after the latest tap.
        /// </summary>
        private int _counterOpenSettings;

        #region логика

        /// <summary>
        /// Инцализируем
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Captured before LoadAllData overwrites WorldManager, so InitialVariables keeps the
            // values WorldManager held before any saved values were applied. InitialiseAllData and
            // ResetToDefault take their defaults from here.
            InitialVariables._fieldColumns = WorldManager.Instance.FieldColumns;
            InitialVariables._fieldRows = WorldManager.Instance.FieldRows;
            InitialVariables._speedInitial = WorldManager.Instance.SpeedInitial;
            InitialVariables._speedIncreaseStart = WorldManager.Instance.SpeedIncreaseStart;
            InitialVariables._speedIncreseSteps = WorldManager.Instance.SpeedIncreseSteps;
            InitialVariables._speedMax = WorldManager.Instance.SpeedMax;
            InitialVariables._speedAdditionValue = WorldManager.Instance.SpeedAdditionValue;

            // A missing FIELD_COLUMNS key marks a first run; only then are all defaults, the
            // release flag included, written.
            if (!EncryptedPlayerPrefs.HasKey(FIELD_COLUMNS))
            {
                InitialiseAllData();
            }

            _mainPanel = _fieldColumnsInput.transform.parent.gameObject;

            // Runs after InitialiseAllData, so a first run reads back the defaults that were just
            // saved.
            LoadAllData();
        }

        /// <summary>
        /// Первый запукс
        /// </summary>
        private void InitialiseAllData()
        {
            // Устанавливаем начальные значения
            _fieldColumns = InitialVariables._fieldColumns;
            SavingData.SetData(FIELD_COLUMNS, _fieldColumns);
            _fieldRows = InitialVariables._fieldRows;
            SavingData.SetData(FIELD_ROWSS, _fieldRows);

            _speedInitial = InitialVariables._speedInitial;
            SavingData.SetData(SPEED_INITIAL, _speedInitial);

            _speedIncreaseStart = InitialVariables._speedIncreaseStart;
            SavingData.SetData(SPEED_INCREASE_START, _speedIncreaseStart);

            _speedIncreseSteps = InitialVariables._speedIncreseSteps;
            SavingData.SetData(SPEED_INCREASE_STEPS, _speedIncreseSteps);

            _speedMax = InitialVariables._speedMax;
            SavingData.SetData(SPEED_MAX, _speedMax);

            _speedAdditionValue = InitialVariables._speedAdditionValue;
            SavingData.SetData(SPEED_ADDITION_VALUE, _speedAdditionValue);

            // Writing 0 here also means ResetToDefault lets the one-time mediation test open again
            // in release builds.
            SavingData.SetData(RELEASE_BUILD, 0);
        }

        /// <summary>
        /// Загружаем сохраненные данные
        /// </summary>
        private void LoadAllData()
        {
            _fieldColumns = SavingData.GetData(FIELD_COLUMNS);
            _fieldColumnsInput.value = _fieldColumns.ToString();
            WorldManager.Instance.FieldColumns = _fieldColumns;

            _fieldRows = SavingData.GetData(FIELD_ROWSS);
            _fieldRowsInput.value = _fieldRows.ToString();
            WorldManager.Instance.FieldRows = _fieldRows;

            // The three speed values are floats and are read with GetFloatData; the column, row,
            // start and step values use GetData.
            _speedInitial = SavingData.GetFloatData(SPEED_INITIAL);
            _speedInitialInput.value = _speedInitial.ToString();
            WorldManager.Instance.SpeedInitial = _speedInitial;

            _speedIncreaseStart = SavingData.GetData(SPEED_INCREASE_START);
            _speedIncreaseStartInput.value = _speedIncreaseStart.ToString();
            WorldManager.Instance.SpeedIncreaseStart = _speedIncreaseStart;

            _speedIncreseSteps = SavingData.GetData(SPEED_INCREASE_STEPS);
            _speedIncreseStepsInput.value = _speedIncreseSteps.ToString();
            WorldManager.Instance.SpeedIncreseSteps = _speedIncreseSteps;

            _speedMax = SavingData.GetFloatData(SPEED_MAX);
            _speedMaxInput.value = _speedMax.ToString();
            WorldManager.Instance.SpeedMax = _speedMax;

            _speedAdditionValue = SavingData.GetFloatData(SPEED_ADDITION_VALUE);
            _speedAdditionValueInput.value = _speedAdditionValue.ToString();
            WorldManager.Instance.SpeedAdditionValue = _speedAdditionValue;

            _isReleaseBuildMediationtest = SavingData.GetData(RELEASE_BUILD) == 1;
        }

        /// <summary>
        /// Сбросим настройки
        /// </summary>
        public void ResetToDefault()
        {
            // Rewrites every saved setting from InitialVariables, then reloads so that the inputs
            // and WorldManager match; the field itself is rebuilt only by OnCloseSettings.
            InitialiseAllData();
            LoadAllData();
        }

        /// <summary>
        /// Выбираем столбцы
        /// </summary>
        public void OnCollumns()
        {
            // UIInput.current is the input that raised this event. Text that int.Parse rejects,
            // such as an empty box or letters, is ignored and nothing is saved; the same pattern
            // holds in every handler below.
            try
            {
                _fieldColumns = int.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(FIELD_COLUMNS, _fieldColumns);
            // The new value reaches WorldManager immediately, but the field is regenerated only
            // when OnCloseSettings runs.
            WorldManager.Instance.FieldColumns = _fieldColumns;
        }

        /// <summary>
        /// Выбираем строки
        /// </summary>
        public void OnRows()
        {
            try
            {
                _fieldRows = int.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(FIELD_ROWSS, _fieldRows);
            WorldManager.Instance.FieldRows = _fieldRows;
        }

        /// <summary>
        /// Начальная скорость
        /// </summary>
        public void OnInitialSpeed()
        {
            try
            {
                // float.Parse uses the device's current culture, so the accepted decimal separator
                // follows the device settings.
                _speedInitial = float.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(SPEED_INITIAL, _speedInitial);
            WorldManager.Instance.SpeedInitial = _speedInitial;
        }

        /// <summary>
        /// Начало увеличения скорости
        /// </summary>
        public void OnSpeedIncreaseStart()
        {
            try
            {
                _speedIncreaseStart = int.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(SPEED_INCREASE_START, _speedIncreaseStart);
            WorldManager.Instance.SpeedIncreaseStart = _speedIncreaseStart;
        }

        /// <summary>
        /// Шаги увеличения скорости
        /// </summary>
        public void OnSpeedIncreseSteps()
        {
            try
            {
                _speedIncreseSteps = int.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(SPEED_INCREASE_STEPS, _speedIncreseSteps);
            WorldManager.Instance.SpeedIncreseSteps = _speedIncreseSteps;
        }

        /// <summary>
        /// Максимальная скорость
        /// </summary>
        public void OnSpeedMax()
        {
            try
            {
                _speedMax = float.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(SPEED_MAX, _speedMax);
            WorldManager.Instance.SpeedMax = _speedMax;
        }

        /// <summary>
        /// Добавочное значение скорости
        /// </summary>
        public void OnSpeedAdditionValue()
        {
            try
            {
                _speedAdditionValue = float.Parse(UIInput.current.value);
            }
            catch (Exception)
            {
                return;
            }

            SavingData.SetData(SPEED_ADDITION_VALUE, _speedAdditionValue);
            WorldManager.Instance.SpeedAdditionValue = _speedAdditionValue;
        }

        /// <summary>
        /// Открываем окно настроек при 5 кликах в затемненную область
        /// </summary>
        public void OnOpenSettings()
        {
            // No tap is counted while the saved FirstRun flag equals 1.
            if (SavingData.GetData("FirstRun") == 1)
            {
                return;
            }

            // Restarting the coroutine on each tap makes the 3 s reset window count from the
            // latest tap, so each of the five taps must follow the previous one within 3 s.
            StopCoroutine("OpenSettingsCoroutine");
            StartCoroutine("OpenSettingsCoroutine");

            _counterOpenSettings++;

            if (_counterOpenSettings >= 5)
            {
                // In a release build, the mediation test opens only while the saved flag is unset;
                // setting the flag and saving 1 blocks later attempts, so further five-tap
                // sequences there open nothing.
                if (!GameController.Instance._testBuild && !_isReleaseBuildMediationtest)
                {
                    AdsController.Instance.MediationTest();
                    _isReleaseBuildMediationtest = true;
                    SavingData.SetData(RELEASE_BUILD, 1);
                }
                else if (GameController.Instance._testBuild)
                {
                    // In a test build the panel opens and the counter restarts from 0.
                    _mainPanel.SetActive(true);
                    _counterOpenSettings = 0;
                }

                // Stops the pending reset; in a release build the counter is not set back to 0
                // here.
                StopCoroutine("OpenSettingsCoroutine");
            }
        }
        /// <summary>
        /// Started and stopped by its string name from OnOpenSettings; StopCoroutine with that
        /// string is what cancels it, so the method name and both strings must stay the same.
        /// </summary>
        private System.Collections.IEnumerator OpenSettingsCoroutine()
        {
            yield return new WaitForSeconds(3f);
            _counterOpenSettings = 0;
        }
        /// <summary>
        /// Закрываем окно настроек с обновлением игрового поля
        /// </summary>
        public void OnCloseSettings()
        {
            // Rebuilds the field from the values that the input handlers already pushed to
            // WorldManager, then hides the panel.
            WorldManager.Instance.RegenerateField();
            _mainPanel.SetActive(false);
        }
        #endregion
    }
}
