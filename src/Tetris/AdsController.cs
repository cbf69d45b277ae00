/*
 * Wraps the Heyzap SDK for banners, interstitials and rewarded videos. Start schedules the SDK
 * start at 0.5 s and KetchappInitialize at 1.5 s. InitHeyzapAds picks the publisher ID by build
 * type, prepares bottom banner options and registers two static status listeners. Those listeners
 * mute sound while an ad plays and restore it when the saved SoundEnable is 1, then fetch the next
 * ad. For rewarded video they also hand the outcome to ResultVideoReward, which passes it once to
 * the callback stored by ShowVideoReward. Banners and interstitials are skipped when
 * IAPController.NoAdsPurchased is set.
 */
using UnityEngine;
using System.Collections;
using Heyzap;

/// <summary>
/// Класс для контроля рекламы
/// </summary>
namespace Tetris
{
    public class AdsController : MonoSingleton<AdsController>
    {
        /// <summary>
        /// Receives true only for a completed rewarded video; a hide, a failure or an incomplete
        /// result all give false.
        /// </summary>
        public delegate void Callback(bool reward);

        #region переменные
        /// <summary>
        /// Возвращаемое значение - результат видеорекламы члена класса
        /// </summary>
        private Callback _callback;

        /// <summary>
        /// Chosen in InitHeyzapAds when GameController._testBuild is false; the test ID below is
        /// chosen otherwise.
        /// </summary>
        [SerializeField]
        [HeavyDutyInspector.Comment("Релизный пабликИД хейзапа", HeavyDutyInspector.CommentType.Info)]
        private string _publisherIDRelease;

        [SerializeField]
        [HeavyDutyInspector.Comment("Тестовый пабликИД хейзапа", HeavyDutyInspector.CommentType.Info)]
        private string _publisherIDTest;

        /// <summary>
        /// The ID that is actually passed to HeyzapAds.Start.
        /// </summary>
        private string _publisherID;

        /// <summary>
        /// Заголовок и текст сообщения, когда реклама недоступна
        /// </summary>
        private string _titleAdsNoAvailable;
        private string _messageAdsNoAvailable;

        /// <summary>
        /// Настройки показа баннера
        /// </summary>
        private HZBannerShowOptions _showOptions;

        /// <summary>
        /// Позиция рекламы кетчапа по х и у
        /// </summary>
        private float xPosKetchappSquare;
        private float yPosKetchappSquare;

        //HeyZap instances
        HZInterstitialAd.AdDisplayListener InterstitialListener;
        /// <summary>
        /// Assigned from the static handlers below in InitHeyzapAds and then registered with the
        /// SDK.
        /// </summary>
        HZIncentivizedAd.AdDisplayListener IncentivizedListener;
        #endregion

        /// <summary>
        /// Иньциализируем
        /// </summary>
        private void Start()
        {
            // Заполняем тексты сообщения
            _titleAdsNoAvailable = string.Empty;
            _messageAdsNoAvailable = "ADS NO AVAILABLE";

            GetSquarePosition();
            // Invoke finds methods by name, so renaming InitHeyzapAds or KetchappInitialize
            // silently stops these calls; the 1.5 s delay places the KetchappInitialize fetch
            // after the SDK start.
            Invoke("InitHeyzapAds", 0.5f);
            Invoke("KetchappInitialize", 1.5f);
        }

        /// <summary>
        /// Инициализируем рекламу
        /// </summary>
        public void InitHeyzapAds()
        {
            // ReloadBannersCoroutine reuses these options, so banners should be reloaded only
            // after this method has run.
            _showOptions = new HZBannerShowOptions();
            _showOptions.Position = "bottom";

            if (!GameController.Instance._testBuild)
            {
                _publisherID = _publisherIDRelease;
            }
            else
            {
                _publisherID = _publisherIDTest;
            }

            HeyzapAds.Start(_publisherID, 0);
            InterstitialListener = InterstitialListener_OnStatusChanged;
            IncentivizedListener = IncentivizedListener_OnStatusChanged;
            HZInterstitialAd.SetDisplayListener(InterstitialListener);
            // Rewarded video is fetched here once and again after each finish; interstitials are
            // fetched only when an ad ends or when ShowInterstitial finds none ready.
            HZIncentivizedAd.Fetch();
            HZIncentivizedAd.SetDisplayListener(IncentivizedListener);
        }

        /// <summary>
        /// Загружаем кетчап квадрат
        /// </summary>
        private void KetchappInitialize()
        {
            KetchappPromo.FetchKetchappSquare();
        }

        public void MediationTest()
        {
            HeyzapAds.ShowMediationTestSuite();
        }

        /// <summary>
        /// Показываем кетчап
        /// </summary>
        public void KetchappSquareShow()
        {
            Debug.Log("ket chappshow");
            Debug.Log("[KetchappSquareShow] Pos" + xPosKetchappSquare + "  " + yPosKetchappSquare);
        }

        /// <summary>
        /// Прячем кетчап
        /// </summary>
        public void KetchappSquareHide()
        {
        }

        /// <summary>
        /// Получаем позицию по х и у
        /// </summary>
        private void GetSquarePosition()
        {
        }

        /// <summary>
        /// Перезагрузка баннера
        /// При многократном вызове - пересоздает баннер с заранее заготовленными и сохраненными параметрами
        /// </summary>
        public void ReloadBanners()
        {
            // Restarting by name cancels a reload that is still waiting, so calls within one
            // second collapse into one banner, shown a second after the latest call. StopCoroutine
            // with a string stops only coroutines started with a string, which is how this one is
            // started.
            StopCoroutine("ReloadBannersCoroutine");
            StartCoroutine("ReloadBannersCoroutine");
        }

        private IEnumerator ReloadBannersCoroutine()
        {
            // The old banner is removed before the wait, and the purchase flag is read after it,
            // so a No Ads purchase made during that second prevents the new banner.
            HZBannerAd.Destroy();

            yield return new WaitForSeconds(1f);

            if (!IAPController.NoAdsPurchased)
            {
                HZBannerAd.ShowWithOptions(_showOptions);
            }
        }

        /// <summary>
        /// Если игрок покупает NoADs - убираем рекламу
        /// </summary>
        public void OnNoAds()
        {
            // Only the current banner is removed; later ReloadBanners calls show nothing because
            // the coroutine checks NoAdsPurchased.
            HZBannerAd.Destroy();
        }

        /// <summary>
        /// Показать завершенную реклам (если она доступна)
        /// </summary>
        public void ShowInterstitial()
        {
            Debug.Log("show chaping");
            if (!IAPController.NoAdsPurchased)
            {
                Debug.Log("[HZInterstitialAd.Show()] " + HZInterstitialAd.IsAvailable());
                // When no interstitial is ready, this call shows nothing and only requests one, so
                // a later call can show it.
                if (HZInterstitialAd.IsAvailable())
                {
                    HZInterstitialAd.Show();
                }
                else
                {
                    HZInterstitialAd.Fetch();
                }
            }
        }

        /// <summary>
        /// Проверяем доступность видосика
        /// </summary>
        /// <returns></returns>
        public bool CheckVideoReward()
        {
            // Returns true without asking the SDK, so callers always treat the video as available.
            return true;
        }

        /// <summary>
        /// Показываем видео с наградой, результат придет в callback
        /// </summary>
        public void ShowVideoReward(Callback callback)
        {
            // A second call before a result replaces the stored callback, so the first caller
            // never receives a result.
            _callback = callback;
            HZIncentivizedAd.Show();
        }

        /// <summary>
        /// Результат видео рекламы
        /// </summary>
        /// <param name="reward"> True - загружено</param>
        public void ResultVideoReward(bool reward)
        {
            // Null means no request is pending. Clearing the callback after the call makes
            // delivery one-shot, so if the SDK reports complete and later hide, only true reaches
            // the caller.
            if (_callback == null)
            {
                return;
            }

            _callback(reward);
            _callback = null;
        }

        /// <summary>
        /// Делегат показа видоса
        /// </summary>
        /// <param name="adState"></param>
        /// <param name="adTag"></param>
        private static void InterstitialListener_OnStatusChanged(string adState, string adTag)
        {
            Debug.Log("[HZInterstitialAd] adState = " + adState);
            switch (adState)
            {
                // Sound is turned off, if it is currently on, when the ad starts showing or starts
                // its audio.
                case "show":
                case "audio_starting":
                    if (SoundController.Instance.SoundEnabled)
                    {
                        SoundController.Instance.SoundEnabled = false;
                    }
                    break;
                case "hide":
                case "audio_finished":
                case "failed":
                    // Sound is restored only when the player's saved SoundEnable is 1, so a player
                    // who muted the game stays muted after the ad.
                    if (SavingData.GetData("SoundEnable") == 1)
                    {
                        SoundController.Instance.SoundEnabled = true;
                    }
                    // Requests the next interstitial so that one is ready for the next
                    // ShowInterstitial.
                    HZInterstitialAd.Fetch();
                    break;
            }
        }

        /// <summary>
        /// Делегат показа видео рекламы с наградой
        /// </summary>
        /// <param name="adState"></param>
        /// <param name="adTag"></param>
        private static void IncentivizedListener_OnStatusChanged(string adState, string adTag)
        {
            Debug.Log("[IncentivizedListener] adState = " + adState);
            switch (adState)
            {
                case "show":
                case "audio_starting":
                    if (SoundController.Instance.SoundEnabled)
                    {
                        SoundController.Instance.SoundEnabled = false;
                    }
                    break;
                case "hide":
                case "failed":
                case "incentivized_result_incomplete":
                    // A hide, a failure and an incomplete view all report false to the pending
                    // caller, then restore sound and refetch like the interstitial handler.
                    AdsController.Instance.ResultVideoReward(false);

                    if (SavingData.GetData("SoundEnable") == 1)
                    {
                        SoundController.Instance.SoundEnabled = true;
                    }

                    HZIncentivizedAd.Fetch();
                    break;
                case "incentivized_result_complete":
                    // Only this state grants the reward.
                    AdsController.Instance.ResultVideoReward(true);

                    if (SavingData.GetData("SoundEnable") == 1)
                    {
                        SoundController.Instance.SoundEnabled = true;
                    }

                    HZIncentivizedAd.Fetch();
                    break;
            }
        }
    }
}
