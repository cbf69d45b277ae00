/*
 * Runs a twelve-sector reward wheel that grants crystals after a rewarded video, and the very
 * first use needs no ad. Spin or Respin resets the wheel and calls ShowVideoReward, which either
 * grants at once or waits for the ad callback AfterVideoReward. The first successful run shows a
 * reward button whose OnGetReward starts the VideoRewardAction coroutine, and later respins start
 * it straight away. That coroutine speeds up, holds and slows the pointer, reads the sector under
 * it and passes the amount to the crystal effect. The effect's callback AfterRewarVideo restores
 * the saved game state and clears the busy flags.
 */
using HeavyDutyInspector;
using System.Collections;
using UnityEngine;

namespace Tetris
{
    public class SpinnerVideoReward : MonoSingleton<SpinnerVideoReward>
    {
        [SerializeField]
        #region Config
        #region GUI
        private UIPanel _mainPanel;
        [SerializeField]
        private GameObject _gameobjectReEarnButton;
        [SerializeField]
        private UILabel _labelAfterPrice;
        [SerializeField]
        private TweenAlpha _fadeSpinnerSprite;
        [SerializeField]
        private TweenAlpha _widgetNoResult;
        [SerializeField]
        private TweenAlpha _videoNotReady;
        [SerializeField]
        private TweenScale _rewardButtonTweenScale;
        [Comment("Трансформ указателя", CommentType.Info)]
        [SerializeField]
        private Transform _spinnerTransform;
        /// <summary>
        /// Taken from the pointer in Init and played as the win pulse at the end of a spin.
        /// </summary>
        private TweenScale _spinnerTweenScale;
        /// <summary>
        /// First child of the pointer, shown only during the win pulse.
        /// </summary>
        private GameObject _spinnerFlickerGameObject;
        [SerializeField]
        [Comment("Список лейблов стоимости вознаграждения", CommentType.Info)]
        private UILabel[] _priceRevardLabels;
        /// <summary>
        /// Built in Init from the first child of each price label's parent, so index i here and in
        /// the price labels names the same sector.
        /// </summary>
        private UISprite[] _spinnerSectorSprites;
        [SerializeField]
        [ReorderableArray]
        [Comment("Список цветов секторов", CommentType.Info)]
        private Color[] _spinnerSectorColors;
        #endregion
        #region Spinner settings
        [ComplexHeader("Настройки рулетки", Style.Line, Alignment.Center, ColorEnum.White, ColorEnum.Green)]
        [SerializeField]
        [Comment("Стандартная скорость вращения указателя", CommentType.Info)]
        private float _spinnerSpeedStandart = 5.5f;
        [Comment("Максимальная скорость вращения указателя (мин / макс)", CommentType.Info)]
        [SerializeField]
        private float _spinnerSpeedFastMin = 8f;
        [SerializeField]
        private float _spinnerSpeedFastMax = 10f;
        [Comment("Значение уменьшения скорости вращения указателя", CommentType.Info)]
        [SerializeField]
        private float _spinnerSpeedDown = 0.2f;
        [SerializeField]
        [Comment("Время ускорения вращения указателя", CommentType.Info)]
        private float _spinnerTimeAcceleration = 2f;
        [SerializeField]
        [Comment("Время вращения указателя на большой скорости (мин / макс)", CommentType.Info)]
        private float _spinnerTimeRotationMin = 4f;
        [SerializeField]
        private float _spinnerTimeRotationMax = 4f;
        [SerializeField]
        [Comment("Мнинимальный / максимальный питч для звука рулетки", CommentType.Info)]
        private float _spinnerSoundPitchMin = 0.5f;
        [SerializeField]
        private float _spinnerSoundPitchMax = 1f;
        /// <summary>
        /// Top speed for the current spin in degrees per tick, drawn between the fast min and max;
        /// also the divisor for the tick pitch.
        /// </summary>
        private float _spinnerCurrentSpeedFast;
        private float _spinnerCurrentSpeed;
        private float speedUpValue;
        /// <summary>
        /// Either 1 or -1, multiplied into every rotation step.
        /// </summary>
        private float _spinnerRorateDirection;
        private float _spinnerTimeRotation;
        private float _currentSpinnerSoundPitch;
        private bool _spinnerIsRotate;
        #endregion
        #region Reward settings
        [Comment("Список значений награды", CommentType.Info)]
        [SerializeField]
        private int[] _videoReward;
        /// <summary>
        /// Scratch copy of the reward list; FillRewardLabels zeroes each entry as it places it.
        /// </summary>
        private int[] _tempVideoReward;
        private int _videoRewardValue;
        #endregion
        #endregion
        #region Data
        /// <summary>
        /// Sector index 0-11 under the pointer, and the last sector that played a tick sound.
        /// </summary>
        private int _spinnerSector;
        private int _spinnerOldSector;
        private bool _spinnerIsUse;
        private bool _spinnerIsRun;
        /// <summary>
        /// Set while a video or spin is running so a second tap cannot start another; cleared when
        /// the crystals land or the video fails.
        /// </summary>
        private bool _videoInView;
        private Color _guiColor1;
        private Color _guiColor2;
        /// <summary>
        /// Game state captured before the video and restored afterwards, because the reward flow
        /// changes screens.
        /// </summary>
        private EGameState _gameStateOnStartingVideoRewarded;
        /// <summary>
        /// False for a first spin, which waits for the reward button; true afterwards, so respins
        /// start the wheel directly.
        /// </summary>
        private bool _isRespin;
        #endregion

        public override void Init()
        {
            base.Init();
            // The free first spin is remembered across sessions through the saved flag.
            _spinnerIsUse = (SavingData.GetData("SpinnerIsUse") == 1);
            _spinnerTweenScale = _spinnerTransform.GetComponent<TweenScale>();
            _spinnerFlickerGameObject = _spinnerTransform.GetChild(0).gameObject;
            _tempVideoReward = new int[_videoReward.Length];
            _spinnerSectorSprites = new UISprite[_priceRevardLabels.Length];
            _guiColor1 = ColorManager.Instance._guiColors[3];
            _guiColor2 = ColorManager.Instance._guiColors[0];
            // Every sector starts in the neutral GUI colours; ColorizeSector later highlights one
            // at a time.
            for (int i = 0, l = _priceRevardLabels.Length; i < l; i++)
            {
                _spinnerSectorSprites[i] = _priceRevardLabels[i].transform.parent.GetChild(0).GetComponent<UISprite>();
                _spinnerSectorSprites[i].color = _guiColor1;
                _priceRevardLabels[i].color = _guiColor2;
            }
            // Labels are filled only here, so the amounts stay on the same sectors for every spin
            // until Init runs again.
            FillRewardLabels();
            // Random.Range with ints excludes 100, so 51-99 gives 1 (49 of 100 values) and 0-50
            // gives -1.
            _spinnerRorateDirection = (Random.Range(0, 100) > 50) ? 1f : -1f;
        }

        public void HideMenu()
        {
            // Only hides the panel; the busy flags are left as they are.
            _mainPanel.alpha = 0f;
        }

        #region Methods

        public void Spin()
        {
            // A fresh spin goes through the reward-button step in AfterVideoReward; calling Respin
            // alone keeps the current flag.
            _isRespin = false;
            Respin();
        }

        public void Respin()
        {
            // Once the free spin is spent, a spin needs a ready video; otherwise only the
            // not-ready hint plays.
            if (_spinnerIsUse && !AdsController.Instance.CheckVideoReward())
            {
                _videoNotReady.ResetToBeginning();
                _videoNotReady.PlayForward();
                return;
            }

            // Ignores taps while a previous video or spin is still running.
            if (_videoInView)
            {
                return;
            }
            _videoInView = true;
            // Colours are read again so the wheel follows the current GUI palette.
            _guiColor1 = ColorManager.Instance._guiColors[3];
            _guiColor2 = ColorManager.Instance._guiColors[0];
            _mainPanel.alpha = 1f;
            for (int i = 0, l = _priceRevardLabels.Length; i < l; i++)
            {
                _spinnerSectorSprites[i].color = _guiColor1;
                _priceRevardLabels[i].color = _guiColor2;
            }
            // The result label is hidden and its fade tween stopped until a new result is shown.
            _labelAfterPrice.GetComponent<TweenAlpha>().enabled = false;
            _labelAfterPrice.alpha = 0f;
            _gameobjectReEarnButton.SetActive(false);
            _spinnerRorateDirection = (Random.Range(0, 100) > 50) ? 1f : -1f;
            // A random start angle plus a random direction makes the landing sector differ between
            // spins.
            _spinnerTransform.Rotate(0f, 0f, Random.Range(0f, 360f));
            _spinnerCurrentSpeed = 0f;
            ShowVideoReward();
        }

        public void ShowVideoReward()
        {
            // Captured first so both the free path and the ad path can restore it.
            _gameStateOnStartingVideoRewarded = GameController.Instance.GameState;
            // First spin ever is free: the flag is saved, the game-over buttons are swapped and
            // the reward callback runs at once with success.
            if (!_spinnerIsUse)
            {
                _spinnerIsUse = true;
                SavingData.SetData("SpinnerIsUse", 1);
                GUIGameOver.Instance.ReplaceSpinnerButtons();
                AfterVideoReward(true);
                return;
            }
            _spinnerIsUse = true;
            // The ad controller reports the outcome through AfterVideoReward.
            AdsController.Instance.ShowVideoReward(AfterVideoReward);
        }

        public void AfterVideoReward(bool reward)
        {
            // Stops any RotateSpinner coroutine that was started by name.
            StopCoroutine("RotateSpinner");
            if (reward)
            {
                GUIGameOver.Instance.ResetInterstetialCounter();
                GUIAnimator.Instance.BeforeSpinner();
                if (_isRespin)
                {
                    StartCoroutine(VideoRewardAction());
                }
                else
                {
                    // First reward: the pointer is hidden and the reward button scales in;
                    // pressing it calls OnGetReward.
                    _spinnerTransform.gameObject.SetActive(false);
                    _rewardButtonTweenScale.PlayForward();
                    _isRespin = true;
                }
            }
            else
            {
                // Skipped or failed video shows the no-result widget and then restores the state.
                StartCoroutine(AfterVideoIncomplete());
            }
        }

        public void OnGetReward()
        {
            // Reward button handler: shrinks the button and starts the spin.
            _rewardButtonTweenScale.PlayReverse();
            StartCoroutine(VideoRewardAction());
        }

        private IEnumerator VideoRewardAction()
        {
            // The short pause lets the button tween run before the pointer reappears at full
            // scale.
            yield return new WaitForSeconds(0.2f);
            _spinnerTransform.gameObject.SetActive(true);
            _spinnerTransform.localScale = Vector3.one;
            yield return new WaitForSeconds(0.5f);
            // Top speed is picked per spin, e.g. between 8 and 10 degrees per tick with the
            // defaults.
            _spinnerCurrentSpeedFast = Random.Range(_spinnerSpeedFastMin, _spinnerSpeedFastMax);
            _spinnerIsRun = true;
            float timer = 0f;
            // Speed-up phase: each tick adds deltaTime times a target that ramps linearly from 0
            // to top speed over the acceleration time, capped at top speed. Rotate receives the
            // speed directly, so it acts per tick.
            while (timer < _spinnerTimeAcceleration)
            {
                speedUpValue = Mathf.Lerp(0f, _spinnerCurrentSpeedFast, timer / _spinnerTimeAcceleration);
                _spinnerCurrentSpeed += Time.deltaTime * speedUpValue;
                if (_spinnerCurrentSpeed > _spinnerCurrentSpeedFast)
                {
                    _spinnerCurrentSpeed = _spinnerCurrentSpeedFast;
                }
                _spinnerTransform.Rotate(0f, 0f, _spinnerCurrentSpeed * _spinnerRorateDirection);
                ColorizeSector();
                timer += Time.deltaTime;
                yield return new WaitForSeconds(0.01f);
            }
            timer = 0f;
            // Hold phase: turns at top speed for a random time between the two limits, 4 s with
            // both defaults.
            _spinnerTimeRotation = Random.Range(_spinnerTimeRotationMin, _spinnerTimeRotationMax);
            while (timer < _spinnerTimeRotation)
            {
                _spinnerTransform.Rotate(0f, 0f, _spinnerCurrentSpeedFast * _spinnerRorateDirection);
                ColorizeSector();
                timer += Time.deltaTime;
                yield return new WaitForSeconds(0.01f);
            }
            // Slow-down starts from the speed reached while speeding up, not from top speed, and
            // drops by the step each tick; e.g. 10 with a step of 0.2 takes 50 ticks of at least
            // 0.02 s.
            while (_spinnerCurrentSpeed > 0f)
            {
                _spinnerTransform.Rotate(0f, 0f, _spinnerCurrentSpeed * _spinnerRorateDirection);
                ColorizeSector();
                yield return new WaitForSeconds(0.02f);
                _spinnerCurrentSpeed -= _spinnerSpeedDown;
                if (_spinnerCurrentSpeed < 0f)
                {
                    _spinnerCurrentSpeed = 0f;
                }
            }
            // Same mapping as ColorizeSector, e.g. 95 degrees gives 95/30 = 3, so sector 8. The
            // label text is parsed, so it must hold a plain integer, as FillRewardLabels writes.
            _labelAfterPrice.text = _priceRevardLabels[11 - (int)_spinnerTransform.rotation.eulerAngles.z / 30].text;
            _videoRewardValue = int.Parse(_labelAfterPrice.text);
            yield return new WaitForSeconds(0.5f);
            // Win pulse: flicker and scale tween run for 1.6 s, then the tween is reset for the
            // next spin.
            _spinnerFlickerGameObject.SetActive(true);
            _spinnerTweenScale.PlayForward();
            SoundController.Instance.PlayClip((int)EAudioClipName.SnipWinAppears);
            yield return new WaitForSeconds(1.6f);
            _spinnerFlickerGameObject.SetActive(false);
            _spinnerTweenScale.enabled = false;
            _spinnerTweenScale.ResetToBeginning();
            _spinnerTransform.gameObject.SetActive(false);
            _fadeSpinnerSprite.PlayForward();
            // Crystals fly from the pointer position, and AfterRewarVideo runs when the effect
            // calls back.
            CrystallManager.Instance.CreateCrystalls(AfterRewarVideo, _videoRewardValue, _spinnerTransform.position, 15);
        }

        public void AfterRewarVideo()
        {
            // Crystal effect callback: swaps the skin buttons, restores the captured game state
            // and clears the busy flags so a new spin can start.
            SkinManagerNGUI.Instance.SwitshBigButtons();
            GUIAnimator.Instance.AfterSpinner();
            GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;
            GUIGameOver.Instance.ReplaceNewSkinButton();
            _fadeSpinnerSprite.PlayReverse();
            _spinnerIsRun = false;
            _videoInView = false;
        }

        private IEnumerator RotateSpinner()
        {
            // Turns at the current speed until stopped by name in AfterVideoReward.
            while (true)
            {
                _spinnerTransform.Rotate(0f, 0f, _spinnerCurrentSpeed * _spinnerRorateDirection);
                ColorizeSector();
                yield return new WaitForSeconds(0.01f);
            }
        }

        private void ColorizeSector()
        {
            // Integer division applies to the angle first: eulerAngles.z lies in [0, 360), so
            // (int)z/30 is 0-11 and the sector runs 11 down to 0. Twelve sprites, labels and
            // colours are needed.
            _spinnerSector = 11 - (int)_spinnerTransform.rotation.eulerAngles.z / 30;
            _spinnerSectorSprites[_spinnerSector].color = _spinnerSectorColors[_spinnerSector];
            // Only the two neighbours are reset, which is enough while one tick moves the pointer
            // less than a 30-degree sector; 0 wraps to 11 and 11 to 0.
            _spinnerSectorSprites[(_spinnerSector + 1 > 11) ? 0 : (_spinnerSector + 1)].color = _guiColor1;
            _spinnerSectorSprites[(_spinnerSector - 1 < 0) ? 11 : (_spinnerSector - 1)].color = _guiColor1;
            _priceRevardLabels[_spinnerSector].color = Color.white;
            _priceRevardLabels[(_spinnerSector + 1 > 11) ? 0 : (_spinnerSector + 1)].color = _guiColor2;
            _priceRevardLabels[(_spinnerSector - 1 < 0) ? 11 : (_spinnerSector - 1)].color = _guiColor2;

            // A tick sound plays once per sector change during a real spin.
            if (_spinnerIsRun && _spinnerSector != _spinnerOldSector)
            {
                _spinnerOldSector = _spinnerSector;
                // Pitch falls as speed rises: top speed gives the minimum pitch (0.5 by default),
                // and a speed near zero gives the maximum (1).
                _currentSpinnerSoundPitch = Mathf.Lerp(_spinnerSoundPitchMax, _spinnerSoundPitchMin, _spinnerCurrentSpeed / _spinnerCurrentSpeedFast);
                SoundController.Instance.SetAudioSourcePitch((int)EAudioClipName.SpinnerTik, _currentSpinnerSoundPitch);
                SoundController.Instance.PlayOneShotClip((int)EAudioClipName.SpinnerTik);
            }
        }

        private void FillRewardLabels()
        {
            // The scratch copy lets placed amounts be zeroed without touching the configured list.
            for (int i = 0, l = _tempVideoReward.Length; i < l; i++)
            {
                _tempVideoReward[i] = _videoReward[i];
            }
            int r;
            // Each label draws indices 0-11 until it hits an unused positive amount, so each
            // amount is placed at most once. This needs one positive entry per label among the
            // first twelve rewards; zero or negative amounts are never shown.
            foreach (UILabel label in _priceRevardLabels)
            {
                while (true)
                {
                    r = Random.Range(0, 12);
                    if (_tempVideoReward[r] > 0)
                    {
                        label.text = _tempVideoReward[r].ToString();
                        _tempVideoReward[r] = 0;
                        break;
                    }
                }
            }
        }

        private IEnumerator AfterVideoIncomplete()
        {
            // The no-result message stays for 2.5 s, then fades over 0.5 s before the state is
            // restored.
            _widgetNoResult.PlayForward();
            yield return new WaitForSeconds(2.5f);
            _widgetNoResult.PlayReverse();
            yield return new WaitForSeconds(0.5f);
            GameController.Instance.GameState = _gameStateOnStartingVideoRewarded;
            if (AdsController.Instance.CheckVideoReward())
            {
            }
            // Clearing the flags and hiding the panel lets the player try again.
            _spinnerIsRun = false;
            _videoInView = false;
            _mainPanel.alpha = 0f;
        }

        #endregion
    }
}
