/*
 * Connects to Google Play Games shortly after the singleton initializes and submits the saved best
 * score once the player is connected. GPAuthenticate subscribes handlers to the static connection
 * and manager events, and OnDestroy removes them. When a connection already exists the score is
 * submitted at once; otherwise it is submitted from the connected event, which OnPlayerConnected
 * detaches on its first call. A successful connection result starts leaderboard loading, and the
 * loaded handler caches the leaderboard for the test or release id that GameController's
 * _testBuild flag selects.
 */
using System.Collections;
using UnityEngine;
using SA.Common.Pattern;

namespace Tetris {
	public class SocialController : MonoSingleton<SocialController> {

		private bool mAuthenticating = false;
		private GPLeaderBoard leaderboard;

		public SocialController() {

		}

		public override void Init() {
			base.Init();
            StartCoroutine(GPAuthenticate());
		}

		public IEnumerator GPAuthenticate() {
			// Subscriptions and the connect call run 0.02 seconds after Init starts this
			// coroutine, not inside Init itself.
			yield return new WaitForSeconds(0.02f);
			// Clearing the cache makes the next SubmitScore look the leaderboard up again.
			leaderboard = null;

			GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
			GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
			Debug.Log("GooglePlayConnection '" + GooglePlayConnection.State + "'");
			if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				OnPlayerConnected();
			} else {
				// The connected handler is attached only on this branch. It removes itself when it
				// fires, so it runs once for each connect.
				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				GooglePlayConnection.Instance.Connect();
			}
		}

		void OnDestroy() {
			// Handlers are detached only while the connection singleton still exists.
			if (!GooglePlayConnection.IsDestroyed) {
				GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
				GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
				GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
				GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
			}
		}

		public bool Authenticated {
			get {
				return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
			}
		}

		/// <summary>
		/// Submits the stored best score only when called with true and the stored value is above
		/// zero. Because the method is static, it reaches the controller through Instance.
		/// </summary>
		static void ProcessAuthentication(bool success) {
			Debug.Log ("ProcessAuthentication");
			if (success && SavingData.GetData("BestScore") > 0) {
				SocialController.Instance.SubmitScore(SavingData.GetData("BestScore"));
			}
		}

		public void ShowLeaderboard() {
			Debug.Log ("[ShowLeaderboard] "+Authenticated);

			if (Authenticated) {
				GooglePlayManager.Instance.ShowLeaderBoardsUI();
			} else {
				// Removing the handler before adding it keeps repeated taps from stacking
				// duplicate handlers. Removing a delegate that is not attached does nothing.
				GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				GooglePlayConnection.Instance.Connect();
			}
		}

		public void SubmitScore(long score) {
			Debug.Log ("[SubmitScore] Authenticated = '" + Authenticated + "'");
			if (Authenticated) {
				// The leaderboard is looked up on first submit unless OnLeaderBoardsLoaded has
				// already cached it. The score goes to the configured id, which needs no loaded list.
				// When not connected the score is not posted; only a warning is logged.
				string leaderboardId = GameController.Instance._testBuild ?
					URLS.Instance.GOOPLEPLAY_LEADERBOARD_TEST : URLS.Instance.GOOPLEPLAY_LEADERBOARD;
				if (leaderboard == null)
				{
					leaderboard = GooglePlayManager.Instance.GetLeaderBoard (leaderboardId);
				}
				GooglePlayManager.Instance.SubmitScoreById (leaderboardId, score, string.Empty);
			} else {
				Debug.LogWarning("[SubmitScore] Not reporting score, auth = "+Authenticated);
			}
		}
		void OnPlayerDisconnected() {
		}

		void OnPlayerConnected() {
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			// A stored best score of zero or below is never submitted.
			if (SavingData.GetData("BestScore") > 0) {
				SocialController.Instance.SubmitScore(SavingData.GetData("BestScore"));
			}
		}

		void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
			// Leaderboards load only after a successful connection result. OnLeaderBoardsLoaded
			// then fills the cache.
			if(result.IsSuccess) {
				GooglePlayManager.Instance.LoadLeaderBoards();
			} else {
				
			}
		}
		 
		void OnLeaderBoardsLoaded(GooglePlayResult result) {
			Debug.Log("[OnLeaderBoardsLoaded] " + result.Message);
			if (result.IsSucceeded) {
				// If the configured id is missing from the loaded list, the cached leaderboard
				// stays as it was.
				if (GooglePlayManager.Instance.GetLeaderBoard (GameController.Instance._testBuild ? URLS.Instance.GOOPLEPLAY_LEADERBOARD_TEST : 
					URLS.Instance.GOOPLEPLAY_LEADERBOARD) == null) {
					Debug.Log ("[OnLeaderBoardsLoaded] Leader boards loaded" + (GameController.Instance._testBuild ? URLS.Instance.GOOPLEPLAY_LEADERBOARD_TEST : 
						URLS.Instance.GOOPLEPLAY_LEADERBOARD) + " not found in leader boards list");
					return;
				}
				leaderboard = GooglePlayManager.Instance.GetLeaderBoard (GameController.Instance._testBuild ? URLS.Instance.GOOPLEPLAY_LEADERBOARD_TEST : 
					URLS.Instance.GOOPLEPLAY_LEADERBOARD);


			} else  {
				
			}
		}

		void OnScoreSubmited(GP_LeaderboardResult result) {
		 
		}
	}
}
