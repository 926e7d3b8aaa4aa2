// Stand-in for Google Mobile Ads and the YouTube Android player: no real ad or video. Banners and
// interstitials are shown as text by the device; the player shows the id it plays.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public abstract class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClosed() { }
    }

    public class AdView : View
    {
        public AdView(Context context) : base(context) { }
        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public bool Loaded { get; private set; }
        /// <summary>
        /// LoadAd here only sets Loaded, at once, while the Google Mobile Ads view fetches and
        /// shows an ad asynchronously.
        /// </summary>
        public void LoadAd(AdRequest request) => Loaded = true;
        public void Pause() { }
        public void Resume() { }
        public void Destroy() { }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Here a load succeeds at once whenever a unit id is set, while the real interstitial
        /// loads asynchronously and may fail.
        /// </summary>
        public void LoadAd(AdRequest request) => IsLoaded = !string.IsNullOrEmpty(AdUnitId);
        /// <summary>Over the screen until the user closes it, which calls AdListener.OnAdClosed. Shown once a load.</summary>
        public void Show()
        {
            IsLoaded = false;
            Device.Ad = this;
        }
    }
}

namespace Com.Google.Android.Youtube.Player
{
    public interface IYouTubePlayer
    {
        void LoadVideo(string videoId);
    }

    public interface IYouTubePlayerProvider { }

    public class YouTubeInitializationResult
    {
        public static readonly YouTubeInitializationResult DeveloperKeyInvalid = new YouTubeInitializationResult();
    }

    public interface IYouTubePlayerOnInitializedListener
    {
        void OnInitializationSuccess(IYouTubePlayerProvider provider, IYouTubePlayer player, bool wasRestored);
        void OnInitializationFailure(IYouTubePlayerProvider provider, YouTubeInitializationResult errorReason);
    }

    public class YouTubeBaseActivity : global::Android.App.Activity { }

    public class YouTubePlayerView : View, IYouTubePlayerProvider, IYouTubePlayer
    {
        public YouTubePlayerView(Context context) : base(context) { }
        public string Playing { get; private set; }

        public void Initialize(string developerKey, IYouTubePlayerOnInitializedListener listener)
        {
            // Initialize answers synchronously here and fails only for an empty key, and
            // wasRestored is always false.
            if (string.IsNullOrEmpty(developerKey)) listener.OnInitializationFailure(this, YouTubeInitializationResult.DeveloperKeyInvalid);
            else listener.OnInitializationSuccess(this, this, false);
        }

        public void LoadVideo(string videoId) => Playing = videoId;
    }
}
