// Video reward, reward wheel, ads, no-ads purchase, leaderboard, rate prompt, Android calls.
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tetris.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Watching the menu ad pays the current VideoReward value and then lowers it: 100 coins
        /// are paid and the value drops to 80. A closed ad pays nothing and leaves the value alone.
        /// From 50, a game-over reward pays 50 and the value drops to 40.
        /// </summary>
        [Fact]
        public void MenuVideoRewardPaysAfterAWatchedAdLowersTheNextAndAClosedAdPaysNothing()
        {
            Game.Fresh();
            Game.Run("click MenuVideoReward");
            Assert.Equal("incentivized", HeyzapAds.AdOnScreen);
            Game.Run("ad watch", "wait 6");
            Assert.Equal(100, Game.Coins);
            Assert.Equal(80, Game.Data("VideoReward"));
            // Every price label shows the lowered value, so the next offer already reads +80.
            Assert.All(Game.Field<UILabel[]>(VideoReward.Instance, "_labelPrice"), l => Assert.Equal("+80", l.text));

            Game.Run("click MenuVideoReward");
            Assert.Equal("incentivized", HeyzapAds.AdOnScreen);
            Game.Run("ad close", "wait 4");
            Assert.Equal(100, Game.Coins);
            Assert.Equal(80, Game.Data("VideoReward"));

            // The values are written before Host.Launch(true), so the relaunched game starts from
            // a reward of 50 instead of 80.
            SavingData.SetData("VideoReward", 50);
            SavingData.SetData("FirstRun", 0);
            Host.Launch(true);
            Game.Run("click Play");
            Game.EndGame();
            Game.Run("click GameOverVideoReward", "ad watch", "wait 6");
            // The earlier 100 coins plus the reward of 50 give 150.
            Assert.Equal(150, Game.Coins);
            Assert.Equal(40, Game.Data("VideoReward"));
            // Claiming the reward leaves the game on the game-over screen.
            Assert.Equal(EGameState.GameOver, GameController.Instance.GameState);
        }

        /// <summary>
        /// The coins paid must match the price label of the sector where the wheel stopped. A
        /// closed respin ad must pay nothing. After SpinnerIsUse is cleared, a free spin needs no
        /// ad.
        /// </summary>
        [Fact]
        public void RewardWheelPaysTheSectorUnderThePointerAndAClosedRespinAdPaysNothing()
        {
            Game.Play();
            Game.EndGame();
            Game.Run("click Spin", "ad watch", "wait 1", "click GetReward", "wait 20");
            SpinnerVideoReward spinner = SpinnerVideoReward.Instance;
            Transform pointer = Game.Field<Transform>(spinner, "_spinnerTransform");
            float angle = pointer.rotation.eulerAngles.z;
            UILabel[] prices = Game.Field<UILabel[]>(spinner, "_priceRevardLabels");
            int coins = Game.Coins;
            // The wheel has 12 sectors of 30 degrees, and its labels run opposite to the rotation.
            // For an angle of 95, the integer division gives 3, so label 8 is the one paid. The
            // coin total still equals that one price, because the run starts from a game with no
            // coins.
            Assert.Equal(int.Parse(prices[11 - (int)angle / 30].text), coins);
            Game.Run("wait 1");
            // The angle must not move over the next second, which shows the wheel had stopped
            // before the payout was checked.
            Assert.Equal(angle, pointer.rotation.eulerAngles.z);

            Game.Run("click Respin");
            Assert.Equal("incentivized", HeyzapAds.AdOnScreen);
            Game.Run("ad close", "wait 4");
            Assert.Equal(coins, Game.Coins);

            // With the flag cleared and the game relaunched, the game-over screen offers FreeSpin,
            // which is clicked without any ad step.
            SavingData.SetData("SpinnerIsUse", 0);
            Host.Launch(true);
            Game.Run("click Play");
            Game.EndGame();
            Game.Run("click FreeSpin", "wait 1", "click GetReward", "wait 20");
            // Only growth is checked here, since the stop angle of this spin is not read.
            Assert.True(Game.Coins > coins);
            Assert.Equal(EGameState.GameOver, GameController.Instance.GameState);
        }

        /// <summary>
        /// The banner appears about one second after Play. The interstitial shows at every third
        /// game over, but not the first third. Sound is muted while an ad is up and then follows
        /// the SoundEnable preference.
        /// </summary>
        [Fact]
        public void AdsShowABannerAtPlayAnInterstitialEveryThirdGameOverAndMuteSoundPerThePreference()
        {
            Game.Fresh();
            SavingData.SetData("FirstRun", 0);
            Assert.False(HZBannerAd.IsShowing);
            Game.Run("click Play", "wait 1.1");
            Assert.True(HZBannerAd.IsShowing);
            for (int i = 1; i <= 9; i++)
            {
                if (i > 1)
                {
                    Game.Run("click Restart");
                }
                Game.EndGame();
                // Across nine game overs, only i = 6 and i = 9 expect an interstitial; i = 3 is
                // excluded by the i > 3 term.
                Assert.Equal(i % 3 == 0 && i > 3 ? "interstitial" : null, HeyzapAds.AdOnScreen);
                if (i == 6)
                {
                    Assert.False(SoundController.Instance.SoundEnabled);
                    Game.Run("ad close");
                    Assert.True(SoundController.Instance.SoundEnabled);
                    // Sound is switched off in the stored preference here, so closing the ninth ad
                    // must leave sound off rather than turn it back on.
                    SavingData.SetData("SoundEnable", 0);
                }
            }
            Game.Run("ad close");
            Assert.False(SoundController.Instance.SoundEnabled);
            Assert.Contains("mediation test suite", Game.Output("console MediationTest"));
        }

        [Fact]
        public void UnpaidBillingKeepsTheAdsAndAnOwnedNoAdsProductHidesTheButtonsAndTheBanner()
        {
            string[] buttons = { "NoAds", "Restore" };
            Game.Fresh();
            SavingData.SetData("FirstRun", 0);
            // Pressing NoAds and Restore when no product is owned must change nothing.
            Game.Run("click NoAds", "click Restore", "click Play", "wait 1.1");
            Assert.False(IAPController.NoAdsPurchased);
            Assert.All(buttons, b => Assert.True(Game.Find(b).activeSelf));
            Assert.True(HZBannerAd.IsShowing);

            // The callback marks the no-ads product as owned before the game starts, so the
            // purchase is picked up at launch.
            Game.Fresh(true, () => AndroidInAppPurchaseManager.Client.OwnProductForTest("com.example.numberdrop.noads.test"));
            SavingData.SetData("FirstRun", 0);
            Game.Run("click Play", "wait 1.1");
            Assert.True(IAPController.NoAdsPurchased);
            Assert.All(buttons, b => Assert.False(Game.Find(b).activeSelf));
            Assert.False(HZBannerAd.IsShowing);
        }

        /// <summary>
        /// The player is already signed in when play starts. Two single drops end the game with a
        /// best score of 4, and after a relaunch the Leaderboard button prints that record.
        /// </summary>
        [Fact]
        public void LeaderboardSignsInAtStartTakesTheRecordAtGameOverAndShows()
        {
            Game.Play();
            Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
            Game.Drop(1);
            Game.Drop(1);
            Game.EndGame();
            string board = URLS.Instance.GOOPLEPLAY_LEADERBOARD_TEST;
            Assert.Equal(4L, GooglePlayManager.Instance.GetLeaderBoard(board).BestScore);
            Host.Launch(true);
            Assert.Contains(board + ": 4", Game.Output("click Leaderboard"));
        }

        /// <summary>
        /// With RateGames at 2, the first game over only counts it down to 1, and the second game
        /// over shows the panel. Four stars and Submit open the store page and set a wait of 200
        /// games. Two stars close the panel later and set 130. Not Now sets 25.
        /// </summary>
        [Fact]
        public void RatePromptComesAtTheNthGameOverAndEachAnswerSetsTheNextWait()
        {
            Game.Fresh();
            SavingData.SetData("FirstRun", 0);
            SavingData.SetData("RateGames", 2);
            Host.Launch(true);
            UIPanel panel = Game.Find("RatePanel").GetComponent<UIPanel>();
            Game.Run("click Play");
            Game.EndGame();
            Game.Run("wait 0.5");
            Assert.Equal(new[] { 0f, 1f }, new[] { panel.alpha, Game.Data("RateGames") });
            Game.Run("click Restart");
            Game.EndGame();
            Game.Run("wait 0.5", "click 4Star");
            Assert.Equal(new[] { 1f, 1f }, new[] { panel.alpha, Game.Find("RateAfter").GetComponent<UIWidget>().alpha });
            Assert.Contains("[OpenURL] " + URLS.Instance.GOOGLE_PLAY, Game.Output("click RateSubmit"));
            Assert.Equal(200, Game.Data("RateGames"));

            RateApp.Instance.ShowMenu();
            // After 1.9 seconds the low rating has not yet been stored. By 2.6 seconds the panel
            // has faded out and the wait is 130.
            Game.Run("wait 0.5", "click 2Star", "wait 1.9");
            Assert.Equal(200, Game.Data("RateGames"));
            Game.Run("wait 0.7");
            Assert.Equal(new[] { 0f, 130f }, new[] { panel.alpha, Game.Data("RateGames") });

            RateApp.Instance.ShowMenu();
            Game.Run("wait 0.5", "click RateNotNow");
            Assert.Equal(25, Game.Data("RateGames"));
        }

        /// <summary>
        /// The Facebook dialog opens the page only on yes. The other-app buttons open their store
        /// links, and Message prints the no-video text. Share posts the score shown at game over.
        /// </summary>
        [Fact]
        public void AndroidCallsOpenFacebookOnYesShareTheScoreOpenOtherAppsAndShowAMessage()
        {
            Game.Fresh();
            Game.Run("click Facebook");
            Assert.Equal("Open our Facebook page?", AndroidDialog.Current.message);
            Assert.Contains("[OpenURL] https://www.facebook.com/example", Game.Output("dialog yes"));
            Game.Run("click Facebook");
            Assert.DoesNotContain("[OpenURL]", Game.Output("dialog no"));

            // Output is split into lines and TrimEnd is applied, so each link is matched at the
            // end of its own line whatever trailing whitespace follows it.
            string[] output = Game.Output("click OtherAppHop", "click OtherAppTurn", "click Message").Split('\n');
            foreach (string app in new[] { URLS.Instance.OTHER_APP_GOOGLE_HOP, URLS.Instance.OTHER_APP_GOOGLE_TURN })
            {
                Assert.Contains(output, l => l.StartsWith("[OpenURL]") && l.TrimEnd().EndsWith(app));
            }
            Assert.Contains(output, l => l.Contains("No video is available right now."));
            SavingData.SetData("FirstRun", 0);
            Game.Run("click Play");
            Game.EndGame();
            // The score is set after the game ends and before Share, so the share text is expected
            // to carry 37.
            GUIController.Instance.Score = 37;
            Assert.Contains("My new best score in Number Drop is 37! Can you beat it? " + URLS.Instance.GOOGLE_PLAY, Game.Output("click Share"));

            // The iOS text fields are read directly, because the share and dialog calls in this
            // run take the Android path.
            NativeIOS ios = NativeIOS.Instance;
            Assert.Equal("Facebook", Game.Field<string>(ios, "_openFacebookTitle"));
            Assert.Equal("Open our Facebook page?", Game.Field<string>(ios, "_openFacebookMessage"));
            Assert.StartsWith("My new best score", Game.Field<string>(ios, "_locolizedKeyShareHiScore"));
            Assert.StartsWith("I scored {0}", Game.Field<string>(ios, "_locolizedKeyShareNewSkin"));
        }
    }
}
