using UnityEngine;

namespace Tetris
{
    /// <summary>
    /// Score, coins, the no-ads buttons and the start of a game from the Play and Restart buttons.
    /// </summary>
    public class GUIController : MonoSingleton<GUIController>
    {
        #region переменные

        [SerializeField]
        private UILabel _scoreLabel;

        [SerializeField]
        private UILabel _coinsLabel;

        /// <summary>
        /// Кнопки NoAds и Restore
        /// </summary>
        [SerializeField]
        private GameObject[] _iapButtons;

        /// <summary>
        /// Счет текущей игры
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// Счет превысил лучший сохраненный
        /// </summary>
        public bool IsRecord { get; set; }
        #endregion

        public override void Init()
        {
            base.Init();
            _coinsLabel.text = SavingData.GetData("Coins").ToString();
        }

        #region методы

        /// <summary>
        /// Показываем счет и отмечаем рекорд
        /// </summary>
        public void UpdateScore()
        {
            _scoreLabel.text = Score.ToString();
            if (Score > SavingData.GetData("BestScore"))
            {
                IsRecord = true;
            }
        }

        /// <summary>
        /// Добавляем монеты к сохраненным
        /// </summary>
        public void AddCoin(int n)
        {
            int coins = SavingData.GetData("Coins") + n;
            SavingData.SetData("Coins", coins);
            _coinsLabel.text = coins.ToString();
        }

        public void HideIAPButtons()
        {
            foreach (GameObject button in _iapButtons)
            {
                button.SetActive(false);
            }
        }

        /// <summary>
        /// Кнопки Play и Restart: обучение при первом запуске, иначе сохраненная или новая игра
        /// </summary>
        public void Play()
        {
            if (SavingData.GetData("FirstRun") == 1)
            {
                GameController.Instance.GameState = EGameState.Tutorial;
                GUIAnimator.Instance.ShowScreen(EGameState.Tutorial);
                Tutorial.Instance.StartTutorial();
            }
            else
            {
                GameController.Instance.GameState = EGameState.Game;
                GUIAnimator.Instance.ShowScreen(EGameState.Game);
                if (SavingData.GetData("SaveIsAvailable") == 1)
                {
                    SaveGameProcess.Instance.LoadGame();
                }
                else
                {
                    Score = 0;
                    IsRecord = false;
                    UpdateScore();
                    WorldManager.Instance.RegenerateField();
                }
            }
            AdsController.Instance.ReloadBanners();
        }
        #endregion
    }
}
