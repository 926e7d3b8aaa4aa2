namespace Cheesesquare
{    
    public class Consts {
        public const string DeveloperKey = "YOUR_YOUTUBE_API_KEY";
        public const string APP_LABEL = "Best Videos Bigo Live";
        public const string ACCENT_COLOR = "#FF4081";
        /// <summary>
        /// Indexes passed to Settings.ShowInterstitial() to determine whether to show an interstitial or not
        /// </summary>
        public const int AdSettings_MainActivity = 0;
        public const int AdSettings_VideosListActivity = 1;
        public const int AdSettings_Favorites = 2;
        public const int AdSettings_VideoDetail = 3;
        public const int AdSettings_Video = 4;
    }
}
