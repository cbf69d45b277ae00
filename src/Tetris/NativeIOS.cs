/*
 * Holds the iOS counterparts of the native dialog and share settings: localized dialog and share
 * texts plus a confirm-dialog handler. Init turns the four serialized localization keys into
 * translated text. The dialog handler takes no action for either answer and only detaches itself.
 * The application background and active handlers only write to the log.
 */
using UnityEngine;
using System;
using HeavyDutyInspector;

namespace Tetris
{
    public class NativeIOS : MonoSingleton<NativeIOS>
    {
        #region модельные классы/структуры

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

        IOSDialog _dialog;

        [ComplexHeader("Диалоговое окно открыть фейсбук", Style.Line, Alignment.Center, ColorEnum.Green, ColorEnum.Green)]
        [SerializeField]
        [Comment("Заголовок диалогового окна открытия фейсбука", CommentType.Info)]
        string _openFacebookTitle = "EMPTY";
        [SerializeField]
        [Comment("Текст диалогового окна открытия фейсбука", CommentType.Info)]
        string _openFacebookMessage = "EMPTY";

        [ComplexHeader("Шаринг", Style.Line, Alignment.Center, ColorEnum.Green, ColorEnum.Green)]
        [SerializeField]
        [Comment("Текс шарига", CommentType.Info)]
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
        /// Calling this twice would pass already translated text back to the lookup as a key.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _openFacebookTitle = I2.Loc.ScriptLocalization.Get(_openFacebookTitle);
            _openFacebookMessage = I2.Loc.ScriptLocalization.Get(_openFacebookMessage);
            _locolizedKeyShareHiScore = I2.Loc.ScriptLocalization.Get(_locolizedKeyShareHiScore);
            _locolizedKeyShareNewSkin = I2.Loc.ScriptLocalization.Get(_locolizedKeyShareNewSkin);
        }

        /// <summary>
        /// Both answers fall through without action. The handler only unsubscribes, so the same
        /// dialog cannot invoke it again, and it needs _dialog to be set.
        /// </summary>
        void onDialogClose(IOSDialogResult result)
        {
            switch (result)
            {
                case IOSDialogResult.YES: break;
                case IOSDialogResult.NO: break;
            }
            _dialog.OnComplete -= onDialogClose;
        }

        /// <summary>
        /// Only logs when the application moves to the background.
        /// </summary>
        void HandleOnApplicationDidEnterBackground()
        {
            Debug.Log("ATENTION!!! Game in background");
        }

        void HandleOnApplicationDidBecomeActive()
        {
            Debug.Log("ATENTION!!! Game nn become");
        }

        #endregion

        #region закрытые методы (события сторонних систем  GC, AssetBoundles, WWW)

        #region обработчики событий GUI(Input,Button)

        #endregion
        #endregion
    }
}
