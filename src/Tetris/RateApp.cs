/*
 * Runs the rate-the-game prompt: it counts games down to the next prompt, shows the star panel,
 * reacts to the chosen star count and can open the store rating page. The countdown lives in
 * _currentRun and is mirrored to saved data under "RateGames". Each answer resets it to its own
 * serialized interval. Star toggles are reset by a delayed coroutine, and SetStars ignores taps
 * until that coroutine has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using Tetris;
using HeavyDutyInspector;

namespace Tetris
{
public class RateApp : MonoSingleton<RateApp>
	{
        [SerializeField]
		[Comment("Скрипт обрабатывает события оценки игры", CommentType.None)]

		TweenAlpha _taMain;
	    [SerializeField] UIWidget _beforeRateWidget;
		[SerializeField] UIWidget _afterRateWidget;

		[SerializeField] Color _normalColor;
		[SerializeField] Color _rateColor;

		[SerializeField] UIToggle[] _starToggles;
		UISprite[] _spriteToggles;

		[SerializeField] int _firstRate = 10;
		/// <summary>
		/// Countdown restored by CheckRateApp each time it signals a prompt.
		/// </summary>
		[SerializeField] int _rateTimer = 60;

		/// <summary>
		/// Countdowns stored after submitting, after cancelling (also used after a low rating) and
		/// after choosing not now.
		/// </summary>
		[SerializeField] int _rateSubbmit = 200;
		[SerializeField] int _rateNo = 130;
		[SerializeField] int _rateNotNow = 25;

		[SerializeField] bool _resetRate = false;

		[SerializeField] int _currentRun = 0;
		
		int _rate;
		bool _rateIsOpen;
        bool _isInitialize;

        public override void Init()
        {
            base.Init();
            StartCoroutine( Posinitialize() );
        }

        /// <summary>
        /// Waits briefly, clears the first five star toggles to the normal color, waits again and
        /// loads the saved countdown. Only then does SetStars accept taps.
        /// </summary>
        IEnumerator Posinitialize()
        {
            yield return new WaitForSeconds( 0.1f );
            _spriteToggles = new UISprite[_starToggles.Length];
            for( int i = 0; i < 5; i++ ) {
                _starToggles[i].Set( false, true );
                _spriteToggles[i] = _starToggles[i].GetComponent<UISprite>();
                _spriteToggles[i].color = _normalColor;
            }
            yield return new WaitForSeconds( 0.1f );
            _currentRun = SavingData.GetData("RateGames", _firstRate );
            _isInitialize = true;
        }

        /// <summary>
        /// Call once per finished game. Example with the default 60: a count of 1 drops to 0, 60 is
        /// stored and true is returned. A count of 5 becomes 4, is saved and false is returned. Any
        /// exception returns false.
        /// </summary>
        public bool CheckRateApp()
        {
            try
            {
                _currentRun--;
                if( _currentRun <= 0 )
                {
                    SavingData.SetData( "RateGames", _rateTimer );
                    _currentRun = _rateTimer;
                    return true;
                }
                SavingData.SetData( "RateGames", _currentRun );
                return false;
            }
            catch( Exception )
            {
                return false;
            }
        }

        public void SetStars()
        {
            if( !_isInitialize ) return;

            // The star count is the first character of the tapped toggle's name, so names must
            // start with a digit. A name starting with 3 lights toggles 0 to 2 in the rate color
            // and dims the rest.
            _rate = int.Parse(UIToggle.current.name.Substring(0,1));
            for(int i = 0; i < 5; i++ ) {
                if(i <= _rate - 1 ) {
                    _starToggles[i].Set(true, true);
                    _spriteToggles[i].color = _rateColor;
                } else
                {
                    _starToggles[i].Set(false, true);
                    _spriteToggles[i].color = _normalColor;
                }
            }
            // Only the first choice after ShowMenu acts. Fewer than three stars closes through
            // OnCancel after two seconds, and three or more switches to the after-rate widget.
            // Later taps only update the stars.
            if( !_rateIsOpen ) return;

            if( _rate < 3 ) {
                Invoke( "OnCancel", 2f );
            } else {
                _beforeRateWidget.alpha = 0f;
                _afterRateWidget.alpha = 1f;
            }

            _rateIsOpen = false;

		}
	
	/// <summary>
	/// Re-runs the toggle reset, so stars stay inactive for about 0.2 seconds. If sound was on, it
	/// is muted for the length of the game-over clip and SwitchSound turns it back on.
	/// </summary>
	public void ShowMenu()
	{
            _isInitialize = false;
            StartCoroutine( Posinitialize() );
		_rateIsOpen = true;
		_beforeRateWidget.alpha = 1f;
		_afterRateWidget.alpha = 0f;
		_taMain.PlayForward();
            if( SoundController.Instance.SoundEnabled ) {
                SoundController.Instance.SoundEnabled = false;
                Invoke( "SwitchSound", GUIAnimator.Instance.ClipLeght( "05_GameOver" ) );
            }
	}
	
	public void HideMenu()
	{
		_rateIsOpen = false;
		_taMain.PlayReverse();
	}
	
	/// <summary>
	/// Opens the rating page and pushes the next prompt out by _rateSubbmit games.
	/// </summary>
	public void OnSubbmitRate()
	{
		NativeAndroid.Instance.RateApp();
            SavingData.SetData( "RateGames", _rateSubbmit );
            _currentRun = _rateSubbmit;
            HideMenu();
	}
	
	public void OnNotNow()
	{
            SavingData.SetData( "RateGames", _rateNotNow );
            _currentRun = _rateNotNow;
            HideMenu();
	}

	public void OnCancel()
	{
            SavingData.SetData( "RateGames", _rateNo );
            _currentRun = _rateNo;
            HideMenu();
	}

    void SwitchSound() {
        SoundController.Instance.SoundEnabled = true;
    }


}
}
