/*
 * OnCreate fills the fields from the catalogue entry whose YouTubeId is the intent's id, adds the
 * banner and wires two buttons. Play calls Next on an InterstitialService that holds this activity
 * as its IHasNextActivity, and NextActivity opens VideoActivity with the same id. Favorite toggles
 * the id in the favorites list read from local storage and saves the whole list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Support.V7.App;

namespace Cheesesquare
{
	/// <summary>
	/// A video's detail, started with the extra "id" (a YouTubeId): Favorite and Play buttons.
	/// </summary>
	[Activity (Label = "Video")]
	public class VideoDetailActivity : AppCompatActivity, IHasNextActivity
	{
		protected AdView _adView;
		private InterstitialService _adService;
		private string _youTubeId;
		private List<string> _favorites;

		/// <summary>
		/// As async void, OnCreate returns to its caller at the favorites await, so the favorite
		/// button gets its text and handler only after the file is read. The try still catches what
		/// fails after the await.
		/// </summary>
		protected async override void OnCreate (Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate (savedInstanceState);

				SetContentView (Resource.Layout.activity_video_detail);
				_youTubeId = Intent.GetStringExtra ("id");
				// VideoById gives null for an id missing from the catalogue; video.Title then
				// throws, and the catch skips the rest of setup.
				var video = Settings.Default.VideoById (_youTubeId);

				FindViewById<TextView> (Resource.Id.Title).Text = video.Title;
				FindViewById<TextView> (Resource.Id.ViewCount).Text = video.ViewCount + " views";
				FindViewById<TextView> (Resource.Id.PublishedAt).Text = "Published at " + video.PublishedAt.ToLongDateString ();
				// Time is in tenths of a second and a tick is 100 ns, so each unit is 1,000,000
				// ticks. For example, 1234 gives 123.4 s, shown as "2:03". Minutes are not wrapped
				// at 60, so 75 minutes shows "75:00".
				var time = new TimeSpan (video.Time * 1000000);
				FindViewById<TextView> (Resource.Id.Time).Text = (int)time.TotalMinutes + time.ToString ("\\:ss");
				BitmapUtils.Download (video.Thumb1, FindViewById<ImageView> (Resource.Id.Thumb), Resources, null);

				SetSupportActionBar (FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar));
				if (SupportActionBar != null)
				{
					SupportActionBar.SetDisplayHomeAsUpEnabled (true);
					SupportActionBar.SetDisplayShowHomeEnabled (true);
				}

				_adView = Settings.Default.AddBanner (this, Consts.AdSettings_VideoDetail);
				_adService = new InterstitialService (this, this, Consts.AdSettings_VideoDetail);
				FindViewById<Button> (Resource.Id.playButton).Click += (sender, e) => _adService.Next ();

				var favoriteButton = FindViewById<Button> (Resource.Id.favoriteButton);
				_favorites = await new LocalStorageService ().GetFavorites ();
				favoriteButton.Text = FavoriteText;
				favoriteButton.Click += async (sender, e) => {
					// Remove answers false when the id is absent, so a single call either removes
					// the id or leads to adding it.
					if (!_favorites.Remove (_youTubeId)) {
						_favorites.Add (_youTubeId);
					}
					await new LocalStorageService ().SetFavorites (_favorites);
					favoriteButton.Text = FavoriteText;
				};
			}
			catch { }
		}

		private string FavoriteText
		{
			get
			{
				return _favorites.Contains (_youTubeId) ? "Remove from favorites" : "Add to favorites";
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == 16908332) {
				this.Finish();
			}
			return base.OnOptionsItemSelected (item);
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

		public void NextActivity()
		{
			Intent intent = new Intent (this, typeof (VideoActivity));
			// VideoActivity reads this same "id" extra when its player starts.
			intent.PutExtra ("id", _youTubeId);
			this.StartActivity (intent);
		}
	}
}
