/*
 * OnCreate sets up the main screen: the layout, the toolbar as action bar, a ViewPager fed by
 * TabsAdapter and tied to the tab strip, and a banner. The banner's AdView is then paused, resumed
 * and destroyed alongside the activity.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Gms.Ads;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.Design.Widget;
using Java.Lang;

namespace Cheesesquare
{
	/// <summary>
	/// Main screen: the New, Top and Categories tabs, and the Favorites menu item.
	/// </summary>
	[Activity (Label = Consts.APP_LABEL)]
	public class MainActivity : AppCompatActivity
	{
		protected AdView _adView;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Any exception here is swallowed, leaving the screen part built and _adView perhaps
			// null, which is why each later lifecycle method checks it.
			try
			{
				base.OnCreate (savedInstanceState);

				SetContentView (Resource.Layout.activity_main);
				SetSupportActionBar (FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar));

				var viewPager = FindViewById<ViewPager> (Resource.Id.viewpager);
				viewPager.Adapter = new TabsAdapter (SupportFragmentManager);
				FindViewById<TabLayout> (Resource.Id.tabs).SetupWithViewPager (viewPager);

				// AddBanner gives null when this screen's ad setting turns banners off or no
				// banner unit id is set.
				_adView = Settings.Default.AddBanner (this, Consts.AdSettings_MainActivity);
			}
			catch { }
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.main, menu);
			return true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == Resource.Id.favorites) {
				StartActivity (typeof (FavoritesActivity));
			}
			return base.OnOptionsItemSelected (item);
		}

		protected override void OnPause ()
		{
			try
			{
				// The ad is paused before the base call here, and in OnResume it is resumed after
				// the base call.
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

		/// <summary>
		/// Fragments are made once with the adapter and answered by position. Titles and fragments
		/// pair by index, so as Count comes from fragments, titles must be at least as long.
		/// </summary>
		class TabsAdapter : FragmentPagerAdapter
		{
			static readonly string[] titles = { "New", "Top", "Categories" };
			readonly Android.Support.V4.App.Fragment[] fragments = {
				new NewVideosListFragment (), new TopVideosListFragment (), new CategoriesListFragment () };

			public TabsAdapter (Android.Support.V4.App.FragmentManager fm) : base (fm)
			{
			}

			public override int Count
			{
				get
				{
					return fragments.Length;
				}
			}

			public override Android.Support.V4.App.Fragment GetItem (int position)
			{
				return fragments[position];
			}

			public override ICharSequence GetPageTitleFormatted (int position)
			{
				// The pager asks for an ICharSequence, so the C# title is wrapped in
				// Java.Lang.String.
				return new String (titles[position]);
			}
		}
	}
}
