/*
 * Wraps Android native features: a confirm dialog leading to a Facebook link, share intents for
 * scores and skins, store pages, the rating page and localized message boxes. Init replaces four
 * serialized localization keys with translated text and subscribes to the plugin's package-check
 * result. Opening Facebook takes three steps. RequestOpenFacebook stores the target and shows the
 * dialog. A YES answer calls OpenFacebook, which starts a package check and reports true to the
 * caller. The check result then opens the stored URL.
 */
using UnityEngine;
using HeavyDutyInspector;

namespace Tetris
{
    public class NativeAndroid : MonoSingleton<NativeAndroid>
    {
        #region модельные классы/структуры

        /// <summary>
        /// Invoked with true once the user confirms opening Facebook. A NO answer never invokes it.
        /// </summary>
        public delegate void Callback(bool result);

        #endregion

        #region энумераторы

        enum EMethodType
        {
            Empty,
            Facebook
        }
        #endregion
        #region константы (класса, метода, локального скопа)

        #endregion
        #region переменные (свойства) членов класса/структуры

        Callback _callback;
        EMethodType _methodType;

        /// <summary>
        /// Dialog of the latest Facebook request. Its handler is detached when that dialog closes.
        /// </summary>
        AndroidDialog _dialog;
        string _externalAppName;
        string _fbURL;

        [ComplexHeader("Диалоговое окно открыть фейсбук", Style.Line, Alignment.Center, ColorEnum.Green, ColorEnum.Green)]
        [SerializeField]
        [Comment("Заголовок диалогового окна открытия фейсбука", CommentType.Info)]
        string _openFacebookTitle = "EMPTY";
        [SerializeField]
        [Comment("Текст диалогового окна открытия фейсбука", CommentType.Info)]
        string _openFacebookMessage = "EMPTY";

        [SerializeField]
        [Comment("Текс шарига", CommentType.Info)]
        [ComplexHeader("Шаринг", Style.Line, Alignment.Center, ColorEnum.Green, ColorEnum.Green)]
        string _locolizedKeyShareHiScore = "EMPTY";
        [SerializeField]
        [Comment("Текс шарига нового скина", CommentType.Info)]
        string _locolizedKeyShareNewSkin = "EMPTY";
        #endregion

        #region  освновные публичные свойства класса

        #endregion

        #region все конструкторы

        #endregion


        #region события скрипта (Monobehaviur)

        #endregion

        #region операции управления

        #endregion

        #region закрытые методы
        /// <summary>
        /// Must run only once: a second call would pass the already translated text back to the
        /// lookup as if it were a key.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _openFacebookTitle = I2.Loc.ScriptLocalization.Get(_openFacebookTitle);
            _openFacebookMessage = I2.Loc.ScriptLocalization.Get(_openFacebookMessage);
            _locolizedKeyShareHiScore = I2.Loc.ScriptLocalization.Get(_locolizedKeyShareHiScore);
            _locolizedKeyShareNewSkin = I2.Loc.ScriptLocalization.Get(_locolizedKeyShareNewSkin);

            AndroidNativeUtility.OnPackageCheckResult += OnUrCheckResultAction;
        }

        /// <summary>
        /// Only YES continues to OpenFacebook. The handler removes itself from that dialog, so the
        /// dialog cannot trigger it twice.
        /// </summary>
        void OnDialogClose(AndroidDialogResult result)
        {
            switch (result)
            {
                case AndroidDialogResult.YES: OpenFacebook(); break;
                case AndroidDialogResult.NO: Debug.Log("No button pressed"); break;
            }
            _dialog.ActionComplete -= OnDialogClose;
        }
        /// <summary>
        /// Runs after the check started in OpenFacebook. The stored URL is opened whether the check
        /// succeeded or not.
        /// </summary>
        void OnUrCheckResultAction(AN_PackageCheckResult result)
        {
            if (result.IsSucceeded)
            {
                Application.OpenURL(_fbURL);
            }
            else
            {
                Application.OpenURL(_fbURL);
            }
        }

        #endregion

        #region закрытые методы (события сторонних систем  GC, AssetBoundles, WWW)

        #endregion

        #region обработчики событий GUI(Input,Button)

        /// <summary>
        /// Each call overwrites the stored app name, URL and callback, so a YES on any open dialog
        /// acts on the latest values.
        /// </summary>
        public void RequestOpenFacebook(Callback callback, string appName, string url)
        {
            _externalAppName = appName;
            _fbURL = url;

            _callback = callback;
            _methodType = EMethodType.Facebook;

            _dialog = AndroidDialog.Create(_openFacebookTitle, _openFacebookMessage);

            _dialog.ActionComplete += OnDialogClose;
        }
        /// <summary>
        /// The callback reports true right after the check is requested, before
        /// OnUrCheckResultAction opens the URL.
        /// </summary>
        public void OpenFacebook()
        {
			SA.Common.Pattern.Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(_externalAppName);
            if(_callback != null)
            {
                _callback(true);
            }
        }

        /// <summary>
        /// Example: with a score of 1500, a translated text using {0} and {1} receives 1500 and the
        /// Google Play link. When hiScore is false, the skin text is formatted instead.
        /// </summary>
        public void ShareMedia(Texture2D shareTexture, bool hiScore)
        {
            string shareMsg = string.Format(hiScore ? _locolizedKeyShareHiScore : _locolizedKeyShareNewSkin, GUIController.Instance.Score, URLS.Instance.GOOGLE_PLAY);
            
            AndroidSocialGate.StartShareIntent("TURN", shareMsg, shareTexture, string.Empty);
            
        }

        public void OpenOtherAppsHop()
        {
            
            AppstoreHandler.Instance.openAppInStore( URLS.Instance.OTHER_APP_GOOGLE_HOP, URLS.Instance.OTHER_APP_GOOGLE_HOP );
        }

        public void OpenOtherAppsTurn()
        {
            
            AppstoreHandler.Instance.openAppInStore(URLS.Instance.OTHER_APP_GOOGLE_TURN, URLS.Instance.OTHER_APP_GOOGLE_TURN);
        }

        public void RateApp()
        {
            AndroidNativeUtility.OpenAppRatingPage( URLS.Instance.GOOGLE_PLAY );
        }

        /// <summary>
        /// The key is localized on each call and shown with an empty title.
        /// </summary>
        public void OpenMessage(string messageKey)
        {
            AndroidMessage.Create(string.Empty, I2.Loc.ScriptLocalization.Get(messageKey));
        }

        #endregion
    }
}
