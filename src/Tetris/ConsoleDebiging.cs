using UnityEngine;
using System;
using Opencoding.CommandHandlerSystem;

/// <summary>
/// Инструменты дебага через консоль
/// </summary>
namespace Tetris
{
    /// <summary>
    /// Registers console commands for resetting data, ads tests, time scale, skins and the field.
    /// </summary>
    public class ConsoleDebiging : MonoSingleton<ConsoleDebiging>
    {
        #region переменные

        /// <summary>
        /// Ссылка на класс, откуда мы будем получать лейблы
        /// </summary>
        [SerializeField]
        private UILabel _skinLabel;
        private static UILabel _skinLabelLink;

        /// <summary>
        /// Родительный обьект для спирта, откуда мы будем получить нам надо
        /// </summary>
        [SerializeField]
        private Transform _skinParent;

        /// <summary>
        /// Ссылки на еллемнты спрайтов скинов
        /// </summary>
        [Serializable]
        private struct SkinElement
        {
            public UIButton button;
            public UITexture sprite;
        }
        private static SkinElement[] _skinElements;
        #endregion

        /// <summary>
        /// Инцализируем
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Registers this type's static methods marked CommandHandler, so handler methods must
            // stay static.
            CommandHandlers.RegisterCommandHandlers(typeof(ConsoleDebiging));

            _skinLabelLink = _skinLabel;
            // The skin list is built two seconds later so the shop's child objects exist by then.
            Invoke("GenerateListSkins", 2f);
        }

        /// <summary>
        /// Генерируем список из спрайтов скинов
        /// </summary>
        private void GenerateListSkins()
        {
            // Children are read in order, so each skin index matches its child's position under
            // _skinParent.
            _skinElements = new SkinElement[_skinParent.childCount];

            for (int i = 0, length = _skinParent.childCount; i < length; i++)
            {
                Transform child = _skinParent.GetChild(i);
                _skinElements[i].button = child.GetComponent<UIButton>();
                _skinElements[i].sprite = child.GetChild(0).GetComponent<UITexture>();
            }
        }

        /// <summary>
        /// Сбрасывает все данные
        /// </summary>
        [CommandHandler(Description = "Сброс всех данных")]
        static void ResetAllData()
        {
            // Wipes every saved key, then reloads the first scene so the first-run defaults are
            // written again.
            PlayerPrefs.DeleteAll();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Показываем рекламу, убеждаемся, что все её сетки сработали
        /// </summary>
        [CommandHandler(Description = "Проверка рекламы Heyzap")]
        static void MediationTest()
        {
            AdsController.Instance.MediationTest();
        }

        /// <summary>
        /// Скорость вигры
        /// </summary>
        [CommandHandler(Description = "Установить скорость вигре")]
        static void SetTimeScale(float value)
        {
            Time.timeScale = value;
        }

        /// <summary>
        /// Дельта свайпа для перемещения кубика
        /// </summary>
        [CommandHandler(Description = "Установить дельту свайпа для перемещения кубика")]
        static void SetSwipeDeltaPosition(float value)
        {
            InputController.Instance.SwipeDeltaPosition = value;
        }

        /// <summary>
        /// Добавляем кристалы
        /// </summary>
        [CommandHandler(Description = "Добавить кристаллы")]
        static void AddCrystalls(int value)
        {
            GUIController.Instance.AddCoin(value);
        }

        /// <summary>
        /// регулирует количество открытых скинов
        /// </summary>
        /// <param name="count">Количество открытых скинов</param>
        [CommandHandler(Description = "Количество открытых скинов")]
        public static void SetOpenSkin(int count)
        {
            // Clamped to the saved skin total so the loops below stay inside _skinElements.
            if (count > SavingData.GetData("TotalSkins"))
            {
                count = SavingData.GetData("TotalSkins");
            }
              
            for (int i = 0; i < count; i++)
            {
                // The first count skins get the open colour and their overlay is hidden.
                _skinElements[i].sprite.color = ColorManager.Instance._skinsInShop[1];// Закрашиваем кол-во перед
                _skinElements[i].sprite.transform.parent.GetChild(1).gameObject.SetActive(false); // карандашки 
            }

            for (int i = count, length = SavingData.GetData("TotalSkins"); i < length; i++)
            {
                // The remaining skins get the closed colour and their overlay is shown.
                _skinElements[i].sprite.color = ColorManager.Instance._skinsInShop[0]; // Закрашиваем кол-во после
                _skinElements[i].sprite.transform.parent.GetChild(1).gameObject.SetActive(true); // карандашки
            }

            EncryptedPlayerPrefs.SetString("OpenSkins", regenerateEmptySkinsList(count, SavingData.GetData("TotalSkins")));

            if (count == 1)
            {
                // One open skin means only the default skin is left, so every other skin is
                // closed.
                SkinManagerNGUI.Instance.DebugCloseAllSkins();
            }
            else
            {
                SkinManagerNGUI.Instance.DebugOpenAllSkin();
            }
        }

        /// <summary>
        /// Регенерация пустого списка открытий, для смены текущих скинов в игре
        /// </summary>
        /// <returns></returns>
        private static string regenerateEmptySkinsList(int openSkin, int totalSkins)
        {
            string result = "1";

            // Index 0 is always open: openSkin 3 of 5 gives "1,1,1,0,0"; openSkin 0 still gives
            // "1,0,0,0,0".
            for (int i = 1; i < totalSkins; i++)
            {
                if (i < openSkin)
                {
                    result = string.Format("{0},1", result);
                    continue;
                }

                result = string.Format("{0},0", result);
            }

            Debug.Log(result);

            return result;
        }

        /// <summary>
        /// Показываем кетчап квадрат
        /// </summary>
        /// <param name="xPos"> позиция по х</param>
        /// <param name="yPos"> позиция по у</param>
        [CommandHandler(Description = "Показать кетчап промо (позиция по Х, позиция по У)")]
        static void KetchappSquareShow(float xPos, float yPos)
        {
            KetchappPromo.ShowKetchappSquare(xPos, yPos);
        }

        /// <summary>
        /// Показываем кетчап квадрат
        /// </summary>
        [CommandHandler(Description = "Показать кетчап промо")]
        static void KetchappSquareShowWOPosition()
        {
            AdsController.Instance.KetchappSquareShow();
        }

        /// <summary>
        /// Убираем кетчап промо
        /// </summary>
        [CommandHandler(Description = "Убрать кетчап промо")]
        static void KetchappSquareHide()
        {
            KetchappPromo.RemoveKetchappSquare();
            KetchappPromo.FetchKetchappSquare();
        }

#region Проверка лейблов на скин 4-ЗНАКА
        /// <summary>
        /// Устанавливает цифру выходящую за пределы кватрата (4-ЗНАКА)
        /// </summary>
        [CommandHandler(Description = "Сделать у скинов значение в 4 знака")]
        static void SetDigitOnSkin()
        {
            // A four-digit value checks how a long number fits inside the skin square.
            _skinLabelLink.text = "1024";
            _skinLabelLink.fontSize = 80;
        }

        /// <summary>
        /// устанавливаем на скин сразу 8(вместе с 8192)
        /// </summary>
        public void SetDigitNormalOnSkin()
        {
            _skinLabelLink.text = "8";
            _skinLabelLink.fontSize = 120;
        }
        #endregion
        /// <summary>
        /// Снизу блоков заливает все ячейки 8192
        /// </summary>
        [CommandHandler(Description = "Установить значения блоков на 8192")]
        static void SetValueBlocksOnField()
        {
            WorldManager.Instance.DebugSetValueBlockOnField();
        }

        /// <summary>
        /// Получить разрешение экрана
        /// </summary>
        [CommandHandler(Description = "Показать разрешение экрана")]
        static void GetScreenResolution()
        {
            Debug.Log(string.Format("Screen resolution {0} * {1}", Screen.height, Screen.width));
        }
    }
}
