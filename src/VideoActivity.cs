/*
 * OnCreate hands the player view the developer key, with this activity as listener, and adds the
 * screen's banner, whose AdView then follows the activity's pause, resume and destroy. The video
 * id is read only in the player's success callback.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Gms.Ads;
using Com.Google.Android.Youtube.Player;

namespace Cheesesquare
{
	/// <summary>
	/// Plays the video of the extra "id" (a YouTubeId) in the YouTube player.
	/// </summary>
	[Activity (Label = "Video", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class VideoActivity : YouTubeBaseActivity, IYouTubePlayerOnInitializedListener
	{
		protected AdView _adView;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate (savedInstanceState);

				SetContentView (Resource.Layout.activity_video);
				FindViewById<YouTubePlayerView> (Resource.Id.player).Initialize (Consts.DeveloperKey, this);

				_adView = Settings.Default.AddBanner (this, Consts.AdSettings_Video);
			}
			catch { }
		}

		public void OnInitializationSuccess (IYouTubePlayerProvider provider, IYouTubePlayer player, bool wasRestored)
		{
			// A restored player keeps its video, so it is not loaded again. Since orientation and
			// screen size changes are declared as handled, rotation does not recreate the
			// activity.
			if (!wasRestored) {
				player.LoadVideo (Intent.GetStringExtra ("id"));
			}
		}

		public void OnInitializationFailure (IYouTubePlayerProvider provider, YouTubeInitializationResult errorReason)
		{
		}

		protected override void OnPause ()
		{
			try
			{
				if (_adView != null) {
					_adView.Pause();
				}
				base.OnPause();
			}
			catch { }
		}

		protected override void OnResume ()
		{
			try
			{
				base.OnResume();
				if (_adView != null) {
					_adView.Resume();
				}
			}
			catch { }
		}

		protected override void OnDestroy()
		{
			try
			{
				if (_adView != null) {
					_adView.Destroy();
				}
				base.OnDestroy();
			}
			catch { }
		}
	}
}
