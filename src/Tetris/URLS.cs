/*
 * Keeps the store page address, the package ids of two other apps, the leaderboard ids and the
 * no-ads product ids as public string fields.
 */
namespace Tetris
{
    /// <summary>
    /// Store, leaderboard and product ids (placeholders)
    /// </summary>
    public class URLS : MonoSingleton<URLS>
    {
        #region переменные

        public string GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.example.numberdrop";
        public string OTHER_APP_GOOGLE_HOP = "com.example.hop";
        public string OTHER_APP_GOOGLE_TURN = "com.example.turn";
        /// <summary>
        /// The leaderboard and the no-ads product each have a separate _TEST id beside the live
        /// one.
        /// </summary>
        public string GOOPLEPLAY_LEADERBOARD = "leaderboard_example_best_score";
        public string GOOPLEPLAY_LEADERBOARD_TEST = "leaderboard_example_best_score_test";
        public string IAP_NO_ADS_PRODUCT_ID_GOOGLE = "com.example.numberdrop.noads";
        public string IAP_NO_ADS_PRODUCT_ID_GOOGLE_TEST = "com.example.numberdrop.noads.test";
        #endregion
    }
}
