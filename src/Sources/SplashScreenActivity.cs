/*
 * Launcher splash screen that, on every resume, reads the stored config, calls EventsService.Tere
 * with the stored guid, and fills Settings.Default before opening MainActivity. A non-empty guid
 * from the server replaces the stored one. Ad settings are parsed from the server's settings map,
 * and any parse failure resets them to zeros and empty strings. If the response carries an
 * inactive message, a dialog shows it, and opening the URL and calling Load both wait for its OK
 * button. Load fetches categories again only when the video count changed, and all failures
 * surface through ShowError.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Net;

namespace Cheesesquare.Sources
{
    [Activity(MainLauncher = true, NoHistory = true, Label = "Best Videos Bigo Live", Icon = "@drawable/icon")]
    public class SplashScreenActivity : Activity
    {
        /// <summary>
        /// These three fields are assigned in OnResume and read by Load, so Load only works once
        /// OnResume has set them.
        /// </summary>
        Config _config;
        EventsService _es;
        LocalStorageService _lss;

        protected override void OnCreate(Bundle savedInstanceState)
        {
			try{
	            base.OnCreate(savedInstanceState);
	            SetContentView(Resource.Layout.SplashScreen);
			}catch{
			}
        }

        /// <summary>
        /// async void, so a caller cannot see failures; the catch shows them. Categories are
        /// fetched again only when the server's video count differs from the stored one. Otherwise
        /// the cached list is used.
        /// </summary>
        async void Load(EventsService.TereResponse tr)
        {
            try
            {
                // Example: stored count 120 and server count 125 causes a refetch and save; equal
                // counts reuse the cached list with no network call.
                if (_config.VideosCount != tr.videos)
                {
                    var categories = await _es.VideosList(_config.Guid);

                    _config.Categories = categories;
                    _config.VideosCount = tr.videos;
                    Settings.Default.Categories = categories;
                    await _lss.SetConfig(_config);
                }
                else
                {
                    Settings.Default.Categories = _config.Categories;
                }

                StartActivity(typeof(MainActivity));
            }catch (Exception e){
				ShowError(e);
			}
        }

        /// <summary>
        /// Runs on each resume, so the config is reloaded and the server is contacted again every
        /// time the splash returns to the foreground.
        /// </summary>
        protected override async void OnResume()
        {
            try
            {
                base.OnResume();

                _lss = new LocalStorageService();
                _config = await _lss.GetConfig();
                _es = new EventsService();

                var tr = await _es.Tere(_config.Guid);

                // Guid.Empty means the server issued no new id, so the stored guid is kept.
                if (tr.guid != Guid.Empty)
                {
                    _config.Guid = tr.guid;
                    await _lss.SetGuid(tr.guid);
                }

                try
                {
                    // Needs at least ten integers separated by spaces. For example, "1 2 3 4 5 6 7
                    // 8 9 10" gives the pairs (1,2) through (9,10), and any extra values are
                    // ignored.
                    var adSettings = tr.settings["ad"].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Settings.Default.AdSettings = new Tuple<int, int>[] { 
                    new Tuple<int, int>(Convert.ToInt32(adSettings[0]), Convert.ToInt32(adSettings[1])), 
                    new Tuple<int, int>(Convert.ToInt32(adSettings[2]), Convert.ToInt32(adSettings[3])),
                    new Tuple<int, int>(Convert.ToInt32(adSettings[4]), Convert.ToInt32(adSettings[5])),
                    new Tuple<int, int>(Convert.ToInt32(adSettings[6]), Convert.ToInt32(adSettings[7])),
                    new Tuple<int, int>(Convert.ToInt32(adSettings[8]), Convert.ToInt32(adSettings[9]))
                    };
                    Settings.Default.Banner = tr.settings["banner"];
                    Settings.Default.Interstitial = tr.settings["interstitial"];
                }
                catch
                {
                    // Reached on a missing key, fewer than ten values or non-numeric text,
                    // including a missing banner or interstitial key after AdSettings was already
                    // parsed, which overwrites those parsed pairs.
                    Settings.Default.AdSettings = new Tuple<int, int>[] {
                                                  new Tuple<int, int>(0, 0),
                                                  new Tuple<int, int>(0, 0),
                                                  new Tuple<int, int>(0, 0),
                                                  new Tuple<int, int>(0, 0),
                                                  new Tuple<int, int>(0, 0)};
                    Settings.Default.Banner = "";
                    Settings.Default.Interstitial = "";
                }

                // With a message, the URL and Load run only from the OK handler, and the return
                // stops them from also running below.
                if (!string.IsNullOrEmpty(tr.inactiveMessage))
                {
                    AlertDialog alert = new AlertDialog.Builder(this)
                                        .SetPositiveButton("OK", (sender, args) =>
                                        {
                                            if (!string.IsNullOrEmpty(tr.inactiveUrl))
                                            {
                                                this.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(tr.inactiveUrl)));
                                            }
                                            if (tr.isActive)
                                            {
                                                // Load catches its own exceptions, so failures
                                                // inside this handler still reach ShowError.
                                                Load(tr);
                                            }
                                        })
                                        .SetMessage(tr.inactiveMessage)
                                        .SetTitle("Warning")
                                        .Show();

                    return;
                }

                // Without a message, the URL opens at once, and if the service is also active,
                // MainActivity is started as well.
                if (!string.IsNullOrEmpty(tr.inactiveUrl))
                {
                    this.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(tr.inactiveUrl)));
                }

                // When inactive with no message, nothing more happens and the splash stays on
                // screen.
                if (tr.isActive)
                {
                    Load(tr);
                }
            }catch (Exception e){
				ShowError(e);
			}
        }

        /// <summary>
        /// Only the exception's Message is shown, and the OK button just closes the dialog.
        /// </summary>
        void ShowError(Exception e)
        {
            new AlertDialog.Builder(this).SetPositiveButton("OK", (sender, args) => { }).SetMessage(e.Message).SetTitle("Error").Show();
        }
    }
}
