using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Gms.Ads;
using Android.Widget;

namespace Cheesesquare
{
	/// <summary>
	/// The catalogue and the ad settings of this run, shared by every screen.
	/// </summary>
	public class Settings
	{
		public static Settings Default { get; } = new Settings ();

		public IEnumerable<Category> Categories { get; set; }

		/// <summary>
		/// One (banner, interstitial) pair per Consts.AdSettings_* index; 0 shows none.
		/// </summary>
		public Tuple<int, int>[] AdSettings { get; set; }
		public string Banner { get; set; }
		public string Interstitial { get; set; }

		/// <summary>
		/// Every video once, though a video may stand in several categories.
		/// </summary>
		IEnumerable<Video> Videos
		{
			get { return Categories.SelectMany (c => c.Videos).GroupBy (v => v.YouTubeId).Select (g => g.First ()); }
		}

		public List<Video> NewVideos
		{
			get { return Videos.OrderByDescending (v => v.PublishedAt).ToList (); }
		}

		public List<Video> TopVideos
		{
			get { return Videos.OrderByDescending (v => v.ViewCount).ToList (); }
		}

		public Dictionary<int, List<Video>> VideosByCategory
		{
			get { return Categories.ToDictionary (c => c.Id, c => c.Videos); }
		}

		public Video VideoById (string youTubeId)
		{
			return Videos.FirstOrDefault (v => v.YouTubeId == youTubeId);
		}

		public bool ShowInterstitial (int index)
		{
			return AdSettings[index].Item2 != 0;
		}

		/// <summary>
		/// Places a loaded banner in the screen's ad container, or answers null when the screen shows none.
		/// </summary>
		public AdView AddBanner (Activity activity, int index)
		{
			if (AdSettings[index].Item1 == 0 || string.IsNullOrEmpty (Banner)) {
				return null;
			}
			var adView = new AdView (activity) { AdUnitId = Banner, AdSize = AdSize.SmartBanner };
			activity.FindViewById<LinearLayout> (Resource.Id.adContainer).AddView (adView);
			adView.LoadAd (new AdRequest.Builder ().Build ());
			return adView;
		}
	}
}
