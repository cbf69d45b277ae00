using UnityEngine;
using Heyzap;

/// <summary>
/// Класс контроля состояния игры в целом
/// </summary>
namespace Tetris
{
    /// <summary>
    /// Holds build flags, the frame-rate target and save setup with first-run defaults.
    /// </summary>
    public class GameController : MonoSingleton<GameController>
    {
        #region переменные

        public static bool _gameIsRun;

        /// <summary>
        /// Указываем, что сборка для теста (на продакшн ставим может)
        /// </summary>
        [HeavyDutyInspector.Comment("Сборка с тестовыми данными (хейзапа, геймцентра, инапов)", HeavyDutyInspector.CommentType.Warning)]
        public bool _testBuild;

        /// <summary>
        /// Сбрасываем данные при следующем запуске
        /// </summary>
        [HeavyDutyInspector.Comment("Сбросить все данные при следующем запуске", HeavyDutyInspector.CommentType.Warning)]
        public bool _resetAllData;

        /// <summary>
        /// Включить генерацию монет на поле
        /// </summary>
        [HeavyDutyInspector.Comment("Генерировать монеты во время игры", HeavyDutyInspector.CommentType.Warning)]
        public bool _coinsEnabled;

        /// <summary>
        /// Закрытый ключ шифрования сохранений
        /// </summary>
        [SerializeField]
        private string _playerPrefsPrivatKey;

        /// <summary>
        /// Ключи с сохранениями в PlayerPrefs
        /// </summary>
        [SerializeField]
        private string[] _playerPrefsKeys;

        /// <summary>
        /// Текущая версия игры
        /// </summary>
        [SerializeField]
        private int _currentVersion = 1;

        /// <summary>
        /// Всего скинов в игре
        /// </summary>
        [SerializeField]
        private int _totalSkins = 10;

        /// <summary>
        /// Текущее состояние игры
        /// </summary>
        public EGameState GameState { get; set; }
        #endregion

        /// <summary>
        /// Иньциализируем игровой контроллер
        /// </summary>
        public override void Init()
        {
            base.Init();
                  
            // устанавливаем таргет на фпс 60 кадров
            Application.targetFrameRate = 60;

            // Проверяем и обновляем сохранения (если нужно)
            CheckSaveData();
        }

        void Start()
        {
            _gameIsRun = true;
            Invoke("PostInitialize", 0.1f);
        }

        private void PostInitialize()
        {

        }

        /// <summary>
        /// Проверка на наличие последнего сохранения
        /// </summary>
        private void CheckSaveData()
        {
            // The key and key list must be set before any encrypted read or write below.
            EncryptedPlayerPrefs.SetPrivatKey = _playerPrefsPrivatKey;
            EncryptedPlayerPrefs.keys = new string[_playerPrefsKeys.Length];

            for (int i = 0; i < _playerPrefsKeys.Length; i++)
            {
                EncryptedPlayerPrefs.keys[i] = _playerPrefsKeys[i];
            }

            // Сбрасываем все данные, тогда ниже пишутся значения первого запуска
            if (_resetAllData)
            {
                PlayerPrefs.DeleteAll();
            }

            // "GameVersion" tells a first run apart; an existing save only has its version raised,
            // never lowered.
            if (EncryptedPlayerPrefs.HasKey("GameVersion"))
            {
                if (_currentVersion > EncryptedPlayerPrefs.GetInt("GameVersion")) // если текущая версия выше той, что мы сохранили
                {
                    EncryptedPlayerPrefs.SetInt("GameVersion", _currentVersion); // то устанавливаем ее на текущую
                }
            }
            else // Иначе, это первый запуск игры
            {
                // Defaults are written only on first run, so keys added later are missing on older
                // saves.
                SavingData.SetData("CounterSteps", 4321);
                SavingData.SetData("GameVersion", _currentVersion); // сохраняем акутальную версию игры
                SavingData.SetData("FirstRun", 1); // ставим флаг первого запуска
                SavingData.SetData("SoundEnable", 1); // включаем звук
                SavingData.SetData("MusicEnable", 1); // включаем музыку
                SavingData.SetData("EnvironmentColor", 0); // дефолтный цвет
                SavingData.SetData("BestScore", 0); // устанавливаем лучший счет на 0
                SavingData.SetData("Coins", 0); // устанавливаем монеты на 0
                SavingData.SetData("TotalSkins", _totalSkins); // запоминаем кол-во всех скинов
                SavingData.SetData("OpenSkins", generateEmptySkinsList()); // список открытых скинов
                // Patterns reuse the skin count and the same open list as skins.
                SavingData.SetData("TotalPatterns", _totalSkins);
                SavingData.SetData("OpenPatterns", generateEmptySkinsList());
                SavingData.SetData("SpinnerIsUse", 1);
                SavingData.SetData("NightMode", 0);
            }
        }

        /// <summary>
        /// Генерация пустого списка открытий, для сохранения скинов
        /// </summary>
        /// <returns></returns>
        private string generateEmptySkinsList()
        {
            string result = "1";

            // Only the first entry is open: _totalSkins 4 gives "1,0,0,0".
            for (int i = 1; i < _totalSkins; i++)
            {
                result = string.Format("{0},0", result);
            }

            return result;
        }
    }
}
