/*
 * Decides, per screen, whether an interstitial ad comes between a list tap and the next screen,
 * and then moves on through the IHasNextActivity callback. The constructor asks
 * Settings.Default.ShowInterstitial with the screen's index and, only when allowed, loads one ad.
 * Next either shows that ad, with the listener continuing once it closes, or continues at once.
 */
using Android.Gms.Ads;
using Android.App;

namespace Cheesesquare
{
    public class InterstitialService
    {
      
        private Activity _context;
        public InterstitialService(Activity context, IHasNextActivity nextActivity, int index)
        {
            _context = context;
            _nextActivity = nextActivity;
            // When false no InterstitialAd is created and _ad stays null; Next checks this flag
            // first, so it never touches _ad in that case.
            _show = Settings.Default.ShowInterstitial(index);
            if (_show)            
            {                  
                _ad = new InterstitialAd(context);
                _ad.AdUnitId = Settings.Default.Interstitial;
                AdListener listener = new AdListener(this, nextActivity);                
                _ad.AdListener = listener;
                AdRequest adRequest = new AdRequest.Builder().Build();
                // LoadAd is called only here, once per service instance.
                _ad.LoadAd(adRequest);
            }
        }
        
        /// <summary>
        /// Determines whether to show an interstitial before moving on, depending on the index
        /// </summary>
        public void Next()
        {
            if (_show)
            {
                // An ad still loading or failed to load is skipped, so the tap never waits on it.
                if (_ad.IsLoaded)
                {
                    _ad.Show();
                }
                else
                {
                    _nextActivity.NextActivity();
                }
            }
            else
            {
                _nextActivity.NextActivity();
            }
        }

        private InterstitialAd _ad;
        private IHasNextActivity _nextActivity;
        private bool _show;

        /// <summary>
        /// Go to next activity after showing the Interstitial
        /// </summary>
        private class AdListener : Android.Gms.Ads.AdListener
        {
            private InterstitialService _parent;
            private IHasNextActivity _nextActivity;
            public AdListener(InterstitialService parent, IHasNextActivity nextActivity)
            {
                _parent = parent;
                _nextActivity = nextActivity;
            }
            public override void OnAdClosed()
            {
                // Closing the ad is the only path to the next screen once Show has been called.
                _nextActivity.NextActivity();
            }
        }
    }
}
