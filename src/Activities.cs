/*
 * Shows a tappable list of videos in two screens: favorites, looked up from ids kept in local
 * storage, and one category's videos, looked up from an id passed in the intent. Each screen puts
 * its videos into an adapter that fills card views with title, view count, duration and thumbnail.
 * A tap stores the video's YouTube id, then asks an InterstitialService to move on. That service
 * either shows an ad first or calls NextActivity directly, which starts VideoDetailActivity with
 * the id as the "id" extra. Each screen also adds a banner ad that follows the activity's pause,
 * resume and destroy calls.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Ads;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Newtonsoft.Json;

namespace Cheesesquare
{
	/// <summary>
	/// Activity listing the favorite videos.
	/// </summary>
	/// 
	[Activity (Label = "Favorites")]	
	public class FavoritesActivity : AppCompatActivity, IHasNextActivity
	{		
		/// <summary>
		/// Static, so every FavoritesActivity instance shares one array, and each OnCreate replaces
		/// it; item clicks index into it by list position.
		/// </summary>
		public static Video[] Videos { get; set; }				
		/// <summary>
		/// Banner returned by Settings.Default.AddBanner; kept only so the lifecycle overrides can
		/// pause, resume and destroy it, and null-checked there.
		/// </summary>
		protected AdView _adView;		
		private InterstitialService _adService;		
		/// <summary>
		/// Set by the click handler before the service is asked to move on, because NextActivity
		/// may run at once or only when the ad closes.
		/// </summary>
		private string _youTubeId;
		
		/// <summary>
		/// Declared async void so it can await the favorites list; everything after the await,
		/// including the adapter and ads, is set up only after storage answers, and any exception
		/// anywhere is swallowed by the empty catch.
		/// </summary>
		protected async override void OnCreate (Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate (savedInstanceState);
				
				SetContentView(Resource.Layout.activity_videos_list);
				Title = "Favorites";								

				List<Video> videos = new List<Video>();
				List<string> list = await new LocalStorageService().GetFavorites();
				foreach (string x in list) {
					videos.Add(Settings.Default.VideoById (x));
				}
				// Ids that Settings.Default.VideoById could not resolve give null entries, which
				// are dropped here so the adapter and click handler never see a null video.
				Videos = videos.Where(v => v != null).ToArray();

				var lv = FindViewById<ListView>(Resource.Id.videosListView);
				// The adapter gets the same array as Videos, so a list position means the same
				// video in both.
				lv.Adapter = new VideosListAdapter(this, Videos);				
				lv.ItemClick += Lv_ItemClick;
				
				var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				SetSupportActionBar (toolbar);
				if (SupportActionBar != null)
				{
					SupportActionBar.SetDisplayHomeAsUpEnabled (true);
					SupportActionBar.SetDisplayShowHomeEnabled (true);
				}				
				_adView = Settings.Default.AddBanner(this, Consts.AdSettings_Favorites);
				_adService = new InterstitialService(this, this, Consts.AdSettings_Favorites);				
			}
			catch { }
		}
		
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Finishes the activity for this item id and still hands every item to the base class,
			// whose return value is passed back.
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
					// The ad is paused before the base call here, while OnResume resumes it only
					// after the base call, so it runs only while the activity is in front.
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
		
		private void Lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Reading YouTubeId first matters: Next can call NextActivity synchronously when no ad
			// is shown, and NextActivity reads _youTubeId.
			_youTubeId = Videos[e.Position].YouTubeId;
			_adService.Next();
		}
		
		public void NextActivity()
		{
			Intent intent = new Intent (this, typeof (VideoDetailActivity));
			intent.PutExtra ("id", _youTubeId);
			this.StartActivity (intent);	
		}
		
		/// <summary>
		/// Read-only adapter over a fixed array; Count is the array length, and the row id is the
		/// video's own Id, not its position.
		/// </summary>
		public class VideosListAdapter : BaseAdapter<Video>
		{
			Video[] items;
			Activity context;
			public VideosListAdapter (Activity context, Video[] items) : base ()
			{
				this.context = context;
				this.items = items;
			}
			public override Video this [int position]
			{
				get
				{
					return items[position];
				}
			}
			public override int Count
			{
				get
				{
					return items.Length;
				}
			}
			
			public override long GetItemId (int position)
			{
				return items[position].Id;
			}
			
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				var view = convertView; // re-use an existing view, if one is available
				
				if (view == null)
				{ // otherwise create a new one
					view = context.LayoutInflater.Inflate(Resource.Layout.card_horizontal, null);
				}
								
				view.FindViewById<TextView>(Resource.Id.ContentText).Text = items[position].Title;				
				view.FindViewById<TextView>(Resource.Id.SupportingText).Text = items[position].ViewCount + " views";
				// One tick is 100 ns, so Time * 1,000,000 ticks is Time tenths of a second. For
				// example, Time 1800 gives 180 s, shown as "3:00". An hour or more shows as 60
				// minutes or more.
				TimeSpan timeSpan = new TimeSpan(items[position].Time * 1000000);
				view.FindViewById<TextView>(Resource.Id.TimeText).Text = (int)timeSpan.TotalMinutes + timeSpan.ToString("\\:ss");

				// The view is not cleared first, so a recycled row whose pending download has the
				// same URL starts no new one, while a different URL cancels the old task.
				BitmapUtils.Download (items[position].Thumb1, view.FindViewById<ImageView> (Resource.Id.ImageView), context.Resources, null);
				return view;
			}
		}
		
	}

	/// <summary>
	/// Activity listing the videos of a category.
	/// </summary>
	/// 	
	[Activity (Label = "VideosList")]	
	public class VideosListActivity : AppCompatActivity, IHasNextActivity
	{
		/// <summary>
		/// Set from the category picked in CategoriesListFragment; static like the favorites array,
		/// so a newer instance overwrites it.
		/// </summary>
		public static Video[] Videos { get; set; }		
		protected AdView _adView;		
		private InterstitialService _adService;		
		private string _youTubeId;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate (savedInstanceState);
				
				SetContentView(Resource.Layout.activity_videos_list);

				// Both extras are put by CategoriesListFragment.NextActivity; a missing "id"
				// defaults to 1 and a missing "title" leaves the title null.
				Title = Intent.GetStringExtra ("title");
				var id = Intent.GetIntExtra ("id", 1);	
				
				Videos = Settings.Default.VideosByCategory [id].ToArray ();
				var lv = FindViewById<ListView>(Resource.Id.videosListView);
				lv.Adapter = new VideosListAdapter(this, Videos);
				lv.ItemClick += Lv_ItemClick;

				var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				SetSupportActionBar (toolbar);
				if (SupportActionBar != null)
				{
					SupportActionBar.SetDisplayHomeAsUpEnabled (true);
					SupportActionBar.SetDisplayShowHomeEnabled (true);
				}

				_adView = Settings.Default.AddBanner(this, Consts.AdSettings_VideosListActivity);
				_adService = new InterstitialService(this, this, Consts.AdSettings_VideosListActivity);
			}
			catch { }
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
		
		private void Lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Stored before Next for the same reason as in the favorites screen: NextActivity may
			// run inside this call.
			_youTubeId = Videos[e.Position].YouTubeId;
			_adService.Next();
		}
		
		public void NextActivity()
		{
			Intent intent = new Intent (this, typeof (VideoDetailActivity));
			intent.PutExtra ("id", _youTubeId);
			this.StartActivity (intent);	
		}

		public class VideosListAdapter : BaseAdapter<Video>
		{
			Video[] items;
			Activity context;
			public VideosListAdapter (Activity context, Video[] items) : base ()
			{
				this.context = context;
				this.items = items;
			}
			public override Video this [int position]
			{
				get
				{
					return items[position];
				}
			}
			public override int Count
			{
				get
				{
					return items.Length;
				}
			}

			public override long GetItemId (int position)
			{
				return items[position].Id;
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{				
				var view = convertView; // re-use an existing view, if one is available

				if (view == null) { // otherwise create a new one
					view = context.LayoutInflater.Inflate(Resource.Layout.card_horizontal, null);
				}

				view.FindViewById<TextView>(Resource.Id.ContentText).Text = items[position].Title;
				view.FindViewById<TextView>(Resource.Id.SupportingText).Text = items[position].ViewCount + " views";
				TimeSpan timeSpan = new TimeSpan(items[position].Time * 1000000);
				// Whole minutes are counted past 59 and seconds come from the "ss" part; for
				// example Time 655 is 65.5 s, giving 1 + ":05" = "1:05".
				view.FindViewById<TextView>(Resource.Id.TimeText).Text = (int)timeSpan.TotalMinutes + timeSpan.ToString("\\:ss");

			    ImageView imageView = view.FindViewById<ImageView>(Resource.Id.ImageView);

                // Clearing the drawable drops the recycled row's AsyncDrawable, so Download always
                // starts a fresh task, and the old task finds a different task on the view and
                // leaves its image unset.
                imageView.SetImageDrawable(null);

                BitmapUtils.Download (items[position].Thumb1, imageView, context.Resources, null);
				return view;
			}
		}
	}
}
