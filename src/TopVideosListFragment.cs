/*
 * Lists the videos in Settings.Default.TopVideos. A click saves the list's context and the video's
 * YouTube id, then calls InterstitialService.Next. NextActivity later uses those two saved fields
 * to open VideoDetailActivity with the id under the "id" extra, so it depends on a click having
 * happened first.
 */
using System;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace Cheesesquare
{
    public class TopVideosListFragment : Android.Support.V4.App.Fragment, IHasNextActivity
    {
        /// <summary>
        /// Adapter over the fixed array it is given, with rows reused through convertView.
        /// </summary>
        public class TopVideosListAdapter : BaseAdapter<Video>
        {
            Video[] items;
            Activity context;

            public TopVideosListAdapter(Activity context, Video[] items) : base()
            {
                this.context = context;
                this.items = items;
            }

            public override Video this[int position]
            {
                get { return items[position]; }
            }

            public override int Count
            {
                get { return items.Length; }
            }

            public override long GetItemId(int position)
            {
                return items[position].Id;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = convertView;
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.VideosListItem, null);
                }

                view.FindViewById<TextView>(Resource.Id.Title).Text = items[position].Title;
                view.FindViewById<TextView>(Resource.Id.ViewCount).Text = items[position].ViewCount + " views";
                // Time times one million ticks is Time tenths of a second. For example, 754 gives
                // 75.4 s, shown as "1:15".
                TimeSpan timeSpan = new TimeSpan(items[position].Time * 1000000);
                // Whole minutes, so an hour or more shows as 60 minutes or more.
                view.FindViewById<TextView>(Resource.Id.Time).Text = (int)timeSpan.TotalMinutes + timeSpan.ToString(@"\:ss");
                BitmapUtils.Download(items[position].Thumb1, view.FindViewById<ImageView>(Resource.Id.Thumb), context.Resources, null);

                return view;
            }
        }

		private InterstitialService _adService;
		private Context _context;
		private string _youTubeId;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			ListView lv = inflater.Inflate(Resource.Layout.CategoryList, container, false).JavaCast<ListView>();
            // The adapter holds an array copy, while the click handler indexes the live list by
            // position, so both must hold the same order.
            lv.Adapter = new TopVideosListAdapter(Activity, Settings.Default.TopVideos.ToArray());
			lv.ItemClick += Lv_ItemClick;

			// Passes this fragment as the IHasNextActivity the service receives.
			_adService = new InterstitialService (Activity, this, Consts.AdSettings_MainActivity);

			return lv;
        }

		private void Lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
			// Saved because NextActivity builds its Intent from this context.
			_context = e.Parent.Context;
			_youTubeId = Settings.Default.TopVideos[e.Position].YouTubeId;
			_adService.Next ();
		}

		/// <summary>
		/// Uses the values saved by the most recent item click.
		/// </summary>
		public void NextActivity () {
			Intent intent = new Intent (_context, typeof (VideoDetailActivity));
			intent.PutExtra ("id", _youTubeId);
			StartActivity (intent);
		}
    }
}
