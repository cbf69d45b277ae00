/*
 * Shows one screen at a time by setting the alpha of NGUI panels indexed by EGameState. After some
 * transitions it waits the length of a named clip, using Invoke, before the next step runs. Init
 * opens the main menu. ShowScreen records the current state, and the video-reward methods use it
 * to hide the screen that is showing before the reward arrives.
 */
using UnityEngine;

namespace Tetris
{
    /// <summary>
    /// Shows one screen at a time and runs what follows a screen's clip.
    /// </summary>
    public class GUIAnimator : MonoSingleton<GUIAnimator>
    {
        #region переменные

        /// <summary>
        /// Экраны по EGameState (индекс = состояние)
        /// </summary>
        [SerializeField]
        private UIPanel[] _screens;

        /// <summary>
        /// Кнопка повторного вращения рулетки
        /// </summary>
        [SerializeField]
        private GameObject _reEarnButton;

        /// <summary>
        /// Имена клипов и их длины в секундах
        /// </summary>
        [SerializeField]
        private string[] _clipNames = { "03_EndTutorial", "05_GameOver", "06_VideoRewarded", "07_VideoRewardedInMenu" };

        /// <summary>
        /// Length i belongs to _clipNames[i]. A name found at an index past the end of this array
        /// throws.
        /// </summary>
        [SerializeField]
        private float[] _clipLenghts = { 0.5f, 0.75f, 0.5f, 0.5f };

        private EGameState _currentScreen;
        #endregion

        public override void Init()
        {
            base.Init();
            ShowScreen(EGameState.MainMenu);
        }

        #region методы

        public void ShowScreen(EGameState state)
        {
            foreach (UIPanel screen in _screens)
            {
                screen.alpha = 0f;
            }
            // The enum value is the index (MainMenu 0, Tutorial 1, Game 2, GameOver 3), so
            // _screens needs these four panels in that order.
            _screens[(int)state].alpha = 1f;
            _currentScreen = state;
        }

        public float ClipLeght(string name)
        {
            // A name that is not in _clipNames gives 0, so Invoke runs its method with no delay.
            // For example, "05_GameOver" gives 0.75.
            for (int i = 0; i < _clipNames.Length; i++)
            {
                if (_clipNames[i] == name)
                {
                    return _clipLenghts[i];
                }
            }
            return 0f;
        }

        /// <summary>
        /// Конец обучения: экран игры, затем последний шаг обучения
        /// </summary>
        public void EndTutorial()
        {
            ShowScreen(EGameState.Game);
            // Invoke finds the method by its name string, so renaming AfterEndTutorial breaks this
            // call without any compile error.
            Invoke("AfterEndTutorial", ClipLeght("03_EndTutorial"));
        }

        public void VideoRewarded()
        {
            // Only the screen that is showing is hidden, and _currentScreen keeps its value. With
            // the default lengths, RewardVideo runs after 0.5 s.
            _screens[(int)_currentScreen].alpha = 0f;
            Invoke("RewardVideo", ClipLeght("06_VideoRewarded"));
        }

        public void VideoRewardedInMenu()
        {
            _screens[(int)_currentScreen].alpha = 0f;
            Invoke("RewardVideo", ClipLeght("07_VideoRewardedInMenu"));
        }

        public void AfterVideoRewarded()
        {
            ShowScreen(EGameState.GameOver);
        }

        public void AfterVideoRewardedInMenu()
        {
            ShowScreen(EGameState.MainMenu);
        }

        public void BeforeSpinner()
        {
            _screens[(int)EGameState.GameOver].alpha = 0f;
        }

        public void AfterSpinner()
        {
            ShowScreen(EGameState.GameOver);
            // This is the only place in this class that turns the re-earn button on.
            _reEarnButton.SetActive(true);
        }

        private void AfterEndTutorial()
        {
            Tutorial.Instance.NextStep(0);
        }

        /// <summary>
        /// Награда за видео после клипа
        /// </summary>
        private void RewardVideo()
        {
            VideoReward.Instance.RewarVideo();
        }
        #endregion
    }
}
