/*
 * Runs the end of a game. It sets the GameOver state and screen, stores and submits a new best
 * score, and wipes the saved game. It counts game overs to show an interstitial every few, and
 * switches the skin and spinner buttons. GameOver reads Score and IsRecord from GUIController, so
 * both must hold the finished game's values before it is called.
 */
using UnityEngine;

namespace Tetris
{
    /// <summary>
    /// The game-over screen: score, best score, interstitials, rate prompt and its buttons.
    /// </summary>
    public class GUIGameOver : MonoSingleton<GUIGameOver>
    {
        #region переменные

        [SerializeField]
        private UILabel _scoreLabel;

        [SerializeField]
        private UILabel _bestScoreLabel;

        /// <summary>
        /// Межстраничная реклама каждый N-й конец игры
        /// </summary>
        [SerializeField]
        private int _interstitialEvery = 3;

        [SerializeField]
        private GameObject _newSkinButton;

        [SerializeField]
        private GameObject _videoRewardButton;

        [SerializeField]
        private GameObject _freeSpinButton;

        [SerializeField]
        private GameObject _videoSpinButton;

        /// <summary>
        /// Game overs since the last interstitial. It starts at 0 for each instance, and
        /// ResetInterstetialCounter also sets it to 0.
        /// </summary>
        private int _interstitialCounter;
        #endregion

        public override void Init()
        {
            base.Init();
            // Бесплатное вращение уже использовано
            if (SavingData.GetData("SpinnerIsUse") == 1)
            {
                // Swaps the free-spin button for the video-spin one before any game over shows
                // them.
                ReplaceSpinnerButtons();
            }
        }

        #region методы

        /// <summary>
        /// Конец игры: экран, рекорд, реклама, оценка
        /// </summary>
        public void GameOver()
        {
            GameController.Instance.GameState = EGameState.GameOver;
            GUIAnimator.Instance.ShowScreen(EGameState.GameOver);

            int score = GUIController.Instance.Score;
            if (GUIController.Instance.IsRecord)
            {
                // BestScore is written only when IsRecord is set, so the label below shows the new
                // best; otherwise it shows the saved one.
                SavingData.SetData("BestScore", score);
                SocialController.Instance.SubmitScore(score);
            }
            _scoreLabel.text = score.ToString();
            _bestScoreLabel.text = SavingData.GetData("BestScore").ToString();

            SaveGameProcess.Instance.WipeSaveData();

            _interstitialCounter++;
            // With _interstitialEvery = 3, the counter goes 1, 2, 3: the third game over shows an
            // interstitial and resets to 0, and the sixth shows the next. A value of 1 or less
            // shows one at every game over.
            if (_interstitialCounter >= _interstitialEvery)
            {
                _interstitialCounter = 0;
                AdsController.Instance.ShowInterstitial();
            }

            ReplaceNewSkinButton();
            // The rate prompt is checked only after the skin buttons are set, and RateApp decides
            // whether to show it.
            if (RateApp.Instance.CheckRateApp())
            {
                RateApp.Instance.ShowMenu();
            }
        }

        public void ResetInterstetialCounter()
        {
            _interstitialCounter = 0;
        }

        /// <summary>
        /// Новый скин, если хватает монет, иначе видео за награду
        /// </summary>
        public void ReplaceNewSkinButton()
        {
            // Uses the same test as the menu's big buttons in SkinManagerNGUI, so exactly one of
            // the two buttons is active.
            bool available = SkinManagerNGUI.Instance.NewSkinAvailable;
            _newSkinButton.SetActive(available);
            _videoRewardButton.SetActive(!available);
        }

        public void ReplaceSpinnerButtons()
        {
            _freeSpinButton.SetActive(false);
            _videoSpinButton.SetActive(true);
        }
        #endregion
    }
}
