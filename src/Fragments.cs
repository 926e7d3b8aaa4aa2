/*
 * Two pager fragments each show a list from Settings.Default: new videos with their publish date,
 * and categories with a video count. Both follow the same path. A tap records what to open plus
 * the list's context, then calls InterstitialService.Next. That service calls back NextActivity
 * either at once or when the ad closes. New videos open VideoDetailActivity with the YouTube id.
 * Categories open VideosListActivity with the category id and title, which that activity reads
 * from its intent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using System.Linq;
using Android.Gms.Ads;
using Android.Support.V4.App;

namespace Cheesesquare
{
	public class NewVideosListFragment : Android.Support.V4.App.Fragment, IHasNextActivity {
		private InterstitialService _adService;
        private Context _context;
		private string _youTubeId;
		
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The inflated layout root is itself the ListView, so it is cast and returned directly
			// as the fragment's view.
			var view = inflater.Inflate(Resource.Layout.fragment_videos_list, container, false).JavaCast<ListView>();
			view.Adapter = new NewVideosListAdapter(this.Activity, Settings.Default.NewVideos.ToArray());
			view.ItemClick += Lv_ItemClick;

			// Built anew on each OnCreateView, so each time the view is recreated a new ad is
			// loaded when the shared main-screen setting allows one.
			_adService = new InterstitialService(this.Activity, this, Consts.AdSettings_MainActivity);
            return view;
		}
		
		private void Lv_ItemClick (object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
            // Kept for NextActivity, which may run only after the interstitial closes, well after
            // this event.
            _context = e.Parent.Context;
			// Indexes Settings.Default.NewVideos rather than the adapter's array copy; the
			// positions match as long as that list has not changed since the adapter was built.
			_youTubeId = Settings.Default.NewVideos[e.Position].YouTubeId;
			_adService.Next();
		}

		public void NextActivity()
		{						
			Intent intent = new Intent (_context, typeof (VideoDetailActivity));
			intent.PutExtra ("id", _youTubeId);
			StartActivity (intent);
		}		

		public class NewVideosListAdapter : BaseAdapter<Video>
		{
			Video[] items;
			Activity context;
			public NewVideosListAdapter (Activity context, Video[] items) : base ()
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
                // Formatted with the current culture's long date pattern.
                view.FindViewById<TextView> (Resource.Id.SupportingText).Text = "Published at " + items[position].PublishedAt.ToLongDateString();
				TimeSpan timeSpan = new TimeSpan(items[position].Time * 1000000);
				view.FindViewById<TextView>(Resource.Id.TimeText).Text = (int)timeSpan.TotalMinutes + timeSpan.ToString("\\:ss");

                BitmapUtils.Download (items[position].Thumb1, view.FindViewById<ImageView> (Resource.Id.ImageView), context.Resources, null);

                return view;
			}
		}
		
	}
	
	public class CategoriesListFragment : Android.Support.V4.App.Fragment, IHasNextActivity {
		private InterstitialService _adService;
		private Context _context;
		private int _id;
		private string _title;
		
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_videos_list, container, false).JavaCast<ListView>();			
			view.Adapter = new CategoriesListAdapter(this.Activity, Settings.Default.Categories.ToArray());
			view.ItemClick += Lv_ItemClick;

			_adService = new InterstitialService(this.Activity, this, Consts.AdSettings_MainActivity);
            return view;
		}

		private void Lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			_context = e.Parent.Context;
            // ElementAt walks the sequence up to the position, matching the order the adapter's
            // ToArray copy was taken in.
            _id = Settings.Default.Categories.ElementAt(e.Position).Id;
            _title = Settings.Default.Categories.ElementAt(e.Position).Title;
            _adService.Next();
		}

		public void NextActivity()
		{						
			// These extras are the ones VideosListActivity reads in OnCreate: "id" picks the
			// category's videos and "title" becomes its title.
			Intent intent = new Intent (_context, typeof (VideosListActivity));
            intent.PutExtra ("id", _id);
            intent.PutExtra ("title", _title);
			StartActivity (intent);
		}		
		
		public class CategoriesListAdapter : BaseAdapter<Category>
		{
			Category[] items;
			Activity context;
			public CategoriesListAdapter (Activity context, Category[] items) : base ()
			{
				this.context = context;
				this.items = items;
			}
			public override Category this [int position]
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

				if (view == null) {
					view = context.LayoutInflater.Inflate(Resource.Layout.card_horizontal, null);
				}

				view.FindViewById<TextView>(Resource.Id.ContentText).Text = items[position].Title;
				// Count() enumerates the category's videos each time the row is drawn.
				view.FindViewById<TextView>(Resource.Id.SupportingText).Text = items[position].Videos.Count() + " videos";

                BitmapUtils.Download (items[position].Thumb, view.FindViewById<ImageView> (Resource.Id.ImageView), context.Resources, null);
				return view;
			}
		}		
	}
}
