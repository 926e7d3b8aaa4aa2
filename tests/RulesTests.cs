/*
 * Checks the app's rules directly, without the device process, apart from the download test, which
 * needs a Server. The rules covered are the order of the New and Top lists, the ad pairs, storage
 * read back by a fresh service, and which image download task may set a view's image. The tests
 * write Settings.Default and the HOME variable, which are shared by the whole process.
 */
using Android;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Cheesesquare;
using Xunit;

public class RulesTests
{
    [Fact]
    public void NewAndTopListAVideoOfTwoCategoriesOnceInTheirOrder()
    {
        // The same video object sits in both categories. New is newest first: s (March), b
        // (February), a (January). Top is most viewed first: a 9, s 5, b 1. In both lists s shows
        // up once.
        var shared = new Video { YouTubeId = "s", ViewCount = 5, PublishedAt = new DateTime(2026, 3, 1) };
        Settings.Default.Categories = new[] {
            new Category { Id = 1, Videos = new() { new Video { YouTubeId = "a", ViewCount = 9, PublishedAt = new DateTime(2026, 1, 1) }, shared } },
            new Category { Id = 2, Videos = new() { shared, new Video { YouTubeId = "b", ViewCount = 1, PublishedAt = new DateTime(2026, 2, 1) } } } };
        Assert.Equal(new[] { "s", "b", "a" }, Settings.Default.NewVideos.Select(v => v.YouTubeId));
        Assert.Equal(new[] { "a", "s", "b" }, Settings.Default.TopVideos.Select(v => v.YouTubeId));
    }

    [Fact]
    public void AZeroPairOrNoBannerIdShowsNoAd()
    {
        // For index 0 the pair is (0, 0) and gives no interstitial, while (1, 1) at index 1 gives
        // one. The empty banner id gives no banner at either index.
        Settings.Default.AdSettings = new[] { Tuple.Create(0, 0), Tuple.Create(1, 1) };
        Settings.Default.Banner = "";
        Assert.False(Settings.Default.ShowInterstitial(0));
        Assert.True(Settings.Default.ShowInterstitial(1));
        Assert.Null(Settings.Default.AddBanner(null, 0));
        Assert.Null(Settings.Default.AddBanner(null, 1));
    }

    [Fact]
    public async Task ConfigAndFavoritesAreReadBackByANewService()
    {
        // A fresh HOME whose personal folder is created here means storage starts empty: a
        // Guid.Empty config and no favorites.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        Assert.Equal(Guid.Empty, (await new LocalStorageService().GetConfig()).Guid);
        Assert.Empty(await new LocalStorageService().GetFavorites());

        var guid = Guid.NewGuid();
        // Each call uses a new service, so each value read back must come from disk. The guid set
        // after the config must survive alongside its count and categories.
        await new LocalStorageService().SetConfig(new Config { VideosCount = 3, Categories = new[] { new Category { Title = "c" } } });
        await new LocalStorageService().SetGuid(guid);
        await new LocalStorageService().SetFavorites(new List<string> { "b", "a" });
        var stored = await new LocalStorageService().GetConfig();
        Assert.Equal((guid, 3, "c"), (stored.Guid, stored.VideosCount, stored.Categories.Single().Title));
        Assert.Equal(new[] { "b", "a" }, await new LocalStorageService().GetFavorites());
    }

    [Fact]
    public void DownloadStartsOneTaskPerUrlAndOnlyTheViewsLatestTaskSetsItsImage()
    {
        using var server = new Server();
        var before = SynchronizationContext.Current;
        // Device.Main becomes the current context so the task's continuations post to it, and
        // RunUntilIdle runs them. The finally restores the old context for other tests.
        SynchronizationContext.SetSynchronizationContext(Device.Main);
        try
        {
            var view = new ImageView(null);
            var placeholder = new Bitmap { Width = 1, Height = 1 };
            BitmapUtils.Download(server.Url + "thumbs/c1.png", view, null, placeholder);
            var first = BitmapUtils.GetTask(view);
            Assert.Same(placeholder, ((BitmapDrawable)view.Drawable).Bitmap);
            // Waits up to five seconds for the first task to take its Url, so the repeat below
            // finds a task that is already running.
            Assert.True(SpinWait.SpinUntil(() => first.Url != null, 5000));

            // The same url keeps the view's current task. A different url replaces it, so after
            // that the first task is no longer the view's latest.
            BitmapUtils.Download(server.Url + "thumbs/c1.png", view, null, placeholder);
            Assert.Same(first, BitmapUtils.GetTask(view));
            BitmapUtils.Download(server.Url + "thumbs/none.png", view, null, placeholder);
            Assert.NotSame(first, BitmapUtils.GetTask(view));
            // This task is never registered as the view's latest, so even when it runs to the end
            // the view keeps the placeholder.
            new DownloadImageTask(view).Execute(server.Url + "thumbs/c1.png");
            Device.Main.RunUntilIdle();
            Assert.Same(placeholder, ((BitmapDrawable)view.Drawable).Bitmap);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(before);
        }
    }
}
