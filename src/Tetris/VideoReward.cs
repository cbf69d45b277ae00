/*
 * Grants a crystal reward after a rewarded video from the game-over screen or the main menu, and
 * each claim lowers the amount by a step down to a minimum that is kept between sessions.
 * ShowVideoReward checks that a video is ready, records the game state and the pressed button, and
 * starts the ad. AfterShowVideo plays the matching animation or shows the no-result message.
 * RewarVideo spawns crystals from the button and lowers the amount, and the crystal callback
 * AfterRewarVideo restores the state and refreshes the price labels.
 */
using System.Collections;
using UnityEngine;

namespace Tetris
{
    public class VideoReward : MonoSingleton<VideoReward>
    {
        #region Config
        #region views
        [SerializeField]
        private Transform _buttonTransform;
        [SerializeField]
        private UILabel[] _labelPrice;
        [SerializeField]
        private UILabel _labelBeforePrice;
        [SerializeField]
        private UILabel _labelAfterPrice;
        [SerializeField]
        private TweenAlpha _widgetNoResult;
        [SerializeField]
        private TweenAlpha _videoNotReady;
        #endregion

        [SerializeField]
        private int _videoRewardMin;
        [SerializeField]
        private int _videoRewardMax;
        [SerializeField]
        private int _videoRewardStep;

        #endregion

        #region Data
        private int _videoRewardValue;
        private bool _videoInView;
        private EGameState _gameStateOnStartingVideoRewarded;
        #endregion

        #region Methods

        public override void Init()
        {
            base.Init();
            // Starts at the maximum when nothing is stored.
            _videoRewardValue = EncryptedPlayerPrefs.GetInt("VideoReward", _videoRewardMax);
            // Labels show the amount with a plus sign, e.g. +30.
            string val = string.Format("+{0}", _videoRewardValue);
            foreach (UILabel label in _labelPrice)
            {
                label.text = val;
            }
        }

        public void ShowVideoReward()
        {
            if (AdsController.Instance.CheckVideoReward())
            {
                // A second tap during a video is ignored.
                if (_videoInView)
                {
                    return;
                }
                _videoInView = true;
                _gameStateOnStartingVideoRewarded = GameController.Instance.GameState;
                // The pressed button becomes the origin of the crystal effect in RewarVideo.
                _buttonTransform = UIButton.current.transform;
                AdsController.Instance.ShowVideoReward(AfterShowVideo);
            }
            else
            {
                _videoNotReady.ResetToBeginning();
                _videoNotReady.PlayForward();
            }
        }

        public void AfterShowVideo(bool reward)
        {
            if (reward)
            {
                // Only the game-over and main-menu states play an animation; success in any other
                // state does nothing here.
                if (_gameStateOnStartingVideoRewarded  == EGameState.GameOver)
                {
                    GUIGameOver.Instance.ResetInterstetialCounter();
                    GUIAnimator.Instance.VideoRewarded();
                }
                else if (_gameStateOnStartingVideoRewarded  == EGameState.MainMenu)
                {
                    GUIAnimator.Instance.VideoRewardedInMenu();
                }
            }
            else
            {
                StartCoroutine(AfterVideoIncomplete());
            }
        }

        public void RewarVideo()
        {
            CrystallManager.Instance.CreateCrystalls(
                AfterRewarVideo, _videoRewardValue, 
                    _buttonTransform.position, 15);
            // The amount is lowered after the crystals are created, so this claim pays the old
            // value: 50 with step 10 and min 20 becomes 40, and 20 stays 20.
            _videoRewardValue = Mathf.Clamp(_videoRewardValue - _videoRewardStep, _videoRewardMin, _videoRewardMax);
            SavingData.SetData("VideoReward", _videoRewardValue);
        }

        public void AfterRewarVideo()
        {
            if (_gameStateOnStartingVideoRewarded == EGameState.GameOver)
            {
                GUIAnimator.Instance.AfterVideoRewarded();
                GUIGameOver.Instance.ReplaceNewSkinButton();
            }
            else  if (_gameStateOnStartingVideoRewarded == EGameState.MainMenu)
            {
                SkinManagerNGUI.Instance.SwitshBigButtons();
                GUIAnimator.Instance.AfterVideoRewardedInMenu();
            }
            GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;
            // Labels now show the amount the next video will pay.
            string val = string.Format("+{0}", _videoRewardValue);
            foreach (UILabel label in _labelPrice)
            {
                label.text = val;
            }
            _videoInView = false;
        }

        private IEnumerator AfterVideoIncomplete()
        {
            _widgetNoResult.PlayForward();
            yield return new WaitForSeconds(2.5f);
            _widgetNoResult.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            // Restores the state and clears the busy flag without any reward.
            GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;
            _videoInView = false;
        }
        #endregion
    }
}
