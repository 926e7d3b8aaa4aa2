// Stand-in for the phone's screen and touch, the host's part and no more: loads the app whose assembly
// path it is given, starts its MainLauncher activity on the device engine (stubs/Android), prints the
// screen as text and takes one typed command a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Youtube.Player;

var app = Device.App = Assembly.LoadFrom(Path.GetFullPath(args[0]));
// The app's personal folder, which Android makes for each app.
Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
SynchronizationContext.SetSynchronizationContext(Device.Main);
Device.Start(new Intent(Application.Context, app.GetTypes().First(t => Device.Attribute(t)?.MainLauncher == true)));
Device.Main.RunUntilIdle();
Print();
for (string line; Device.Top != null && (line = Console.ReadLine()) != null && line != "quit";)
{
    var words = line.Split(' ', 2);
    Action action;
    try
    {
        action = Command(words[0], words.Length > 1 ? words[1] : "");
    }
    catch (Exception)
    {
        action = null;
    }
    if (action == null) Console.WriteLine($"no such command or target: {line}");
    else action();
    Device.Main.RunUntilIdle();
    Print();
}

static IEnumerable<View> Tree(View view) => view == null ? [] : new[] { view }.Concat((view switch
{
    ViewPager pager => [pager.Page],
    ViewGroup group => group.Children,
    _ => new List<View>(),
}).SelectMany(Tree));

static bool Up(Activity activity) => activity is AppCompatActivity { SupportActionBar.HomeAsUp: true };

static string Text(View view) => view switch
{
    Button button => $"[{button.Text}]",
    TextView text => text.Text,
    ImageView image => image.Drawable is BitmapDrawable { Bitmap: { } bitmap } ? $"[image {bitmap.Width}x{bitmap.Height}]" : "[no image]",
    ListView list => string.Join("\n", list.Rows.Select((row, n) => $"{n + 1}. " + string.Join(" | ", Texts(row)))),
    TabLayout tabs => string.Join("  ", Enumerable.Range(0, tabs.Pager.Adapter.Count).Select(i =>
        (i == tabs.Pager.CurrentItem ? "*" : "") + tabs.Pager.Adapter.GetPageTitleFormatted(i))),
    AdView ad when ad.Loaded => $"[banner {ad.AdUnitId}]",
    YouTubePlayerView player when player.Playing != null => $"[playing {player.Playing}]",
    _ => null,
};

static IEnumerable<string> Texts(View view) => Tree(view).Select(Text).Where(s => !string.IsNullOrEmpty(s));

static void Print()
{
    var activity = Device.Top;
    if (activity == null)
    {
        Console.WriteLine("(the app has closed)");
        return;
    }
    Console.WriteLine("== " + (Up(activity) ? "< " : "") + activity.Title);
    foreach (var text in Texts(activity.ContentView)) Console.WriteLine(text);
    if (Device.Dialog is { } dialog) Console.WriteLine($"{dialog.Title}: {dialog.Message} [{dialog.PositiveText}]");
    if (Device.Ad is { } ad) Console.WriteLine($"[interstitial {ad.AdUnitId}]");
    Device.Opened.ForEach(url => Console.WriteLine("opened " + url));
    Device.Opened.Clear();
    Console.Write("> ");
}

static int Index(string number, int count)
{
    int index = int.Parse(number) - 1;
    return index >= 0 && index < count ? index : throw new ArgumentOutOfRangeException(nameof(number));
}

/// <summary>The action of a command on the shown screen; throws or answers null when there is none.</summary>
static Action Command(string verb, string argument)
{
    var activity = Device.Top;
    var views = Tree(activity.ContentView).ToList();
    switch (verb)
    {
        case "tap":
            var list = views.OfType<ListView>().First();
            int row = Index(argument, list.Rows.Count);
            return () => list.PerformItemClick(list.Rows[row], row, list.Adapter.GetItemId(row));
        case "tab":
            var pager = views.OfType<TabLayout>().First().Pager;
            int page = Index(argument, pager.Adapter.Count);
            return () => pager.CurrentItem = page;
        case "click":
            var view = views.First(v => v.Id == Device.Id(argument));
            return () => view.PerformClick();
        case "menu":
            var item = activity.Menu.FindItem(Device.Id(argument));
            return item == null ? null : () => activity.OnOptionsItemSelected(item);
        case "up":
            return Up(activity) ? () => activity.OnOptionsItemSelected(new MenuItem(16908332)) : null;
        case "back":
            // Back ends the top activity through the device itself, so an activity's own
            // OnBackPressed override never runs here, unlike Android, where the back key goes
            // through OnBackPressed and only its default finishes the activity.
            return () => Device.Finish(activity);
        case "ok":
            var dialog = Device.Dialog;
            return dialog == null ? null : () => { Device.Dialog = null; dialog.Positive(dialog, new DialogClickEventArgs()); };
        case "close":
            var ad = Device.Ad;
            return ad == null ? null : () => { Device.Ad = null; ad.AdListener.OnAdClosed(); };
    }
    return null;
}
