/*
 * Drives the whole app through a Phone against a Server and checks the screens the device prints.
 * Each test has its own server files. Tests that start a second Phone on the same Home check what
 * the app stores between starts: the guid, the fetched catalogue and the favorites. server.Edit
 * changes the server's answers between starts or in the middle of a test. Disposing the server
 * partway through shows how the app behaves offline.
 */
using Cheesesquare;
using Newtonsoft.Json;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// The title line that the device prints for the main screen.
    /// </summary>
    const string Main = "== Best Videos Bigo Live";

    /// <summary>
    /// Reads the config that the app saved in the Documents folder under the phone's home.
    /// </summary>
    static Config StoredConfig(string home) => JsonConvert.DeserializeObject<Config>(File.ReadAllText(Path.Combine(home, "Documents", "config.json")));

    [Fact]
    public void StartKeepsTheGuidAndFetchesTheCatalogueOnlyWhenTheCountChanges()
    {
        using var server = new Server();
        string home;
        using (var phone = new Phone(server))
        {
            // On first start the main screen opens with the New tab selected, marked by the
            // asterisk.
            Assert.StartsWith(Main + "\n*New  Top  Categories", phone.Screen);
            home = phone.Home;
        }
        var guid = StoredConfig(home).Guid;
        // Renaming a title leaves the video count unchanged, so the next start keeps showing the
        // stored catalogue with the old title. The single line in devices.txt shows that the
        // stored guid was sent back and kept, and no new one was made.
        server.Edit("data.json", "Prank calls gone wrong", "Prank calls renamed");
        using (var phone = new Phone(server, home)) Assert.Contains("Prank calls gone wrong", phone.Screen);
        Assert.Equal(guid, StoredConfig(home).Guid);
        Assert.Single(File.ReadAllLines(Path.Combine(server.Folder, "devices.txt")));

        // Every category's list gets a clip with the new youTubeId "n", which raises the distinct
        // count by one. That makes the app fetch the list again, now with both the renamed title
        // and the new clip.
        server.Edit("data.json", "\"videos\": [", "\"videos\": [ { \"id\": 9, \"youTubeId\": \"n\", \"title\": \"Added clip\", \"thumb1\": \"\", \"publishedAt\": \"2026-01-01\" },");
        using (var phone = new Phone(server, home))
        {
            Assert.Contains("Prank calls renamed", phone.Screen);
            Assert.Contains("Added clip", phone.Screen);
        }

        // The new id "m" raises the count again, but its viewCount "many" cannot be read as a
        // number. The app shows the conversion error in a dialog over an empty main screen. After
        // the server is killed, the next start shows the connection error the same way.
        server.Edit("data.json", "\"videos\": [", "\"videos\": [ { \"youTubeId\": \"m\", \"viewCount\": \"many\" },");
        using (var phone = new Phone(server, home)) Assert.Matches(@"^== Best Videos Bigo Live\nError: Error converting value ""many"".*\[OK\]\n> $", phone.Screen);
        server.Dispose();
        using (var phone = new Phone(server, home)) Assert.Matches(@"^== Best Videos Bigo Live\nError: Connection refused .*\[OK\]\n> $", phone.Screen);
    }

    [Fact]
    public void NoticeWaitsForOkOpensItsLinkAndAnInactiveAppStaysOnTheSplash()
    {
        using var server = new Server();
        server.Edit("settings.json", "\"isActive\": true", "\"isActive\": false");
        server.Edit("settings.json", "\"inactiveMessage\": \"\"", "\"inactiveMessage\": \"Moved\"");
        server.Edit("settings.json", "\"inactiveUrl\": \"\"", "\"inactiveUrl\": \"https://example.org/app\"");
        using var phone = new Phone(server);
        Assert.EndsWith("Warning: Moved [OK]\n> ", phone.Screen);
        // After OK the app opens the notice's link, and the inactive app shows only its title with
        // no content.
        Assert.Equal(Main + "\nopened https://example.org/app\n> ", phone.Send("ok"));
    }

    [Fact]
    public void TabsListTheCatalogueAndLeadToACategoryAndFavorites()
    {
        using var server = new Server();
        using var phone = new Phone(server);
        // The New tab lists exactly seven rows, each with its thumbnail, title and publish date.
        Assert.Contains("\n1. [image 120x90] | Prank calls gone wrong | Published at ", phone.Screen);
        Assert.Contains("\n7. [image 120x90] | Stand-up from the living room | Published at ", phone.Screen);
        Assert.DoesNotContain("\n8. ", phone.Screen);
        // The Top tab orders by views: 320455 comes before 201980.
        Assert.Contains("\n1. [image 120x90] | Street dance battle final | 320455 views | 8:43\n2. [image 120x90] | Prank calls gone wrong | 201980 views | 4:56\n", phone.Send("tab 2"));
        Assert.Contains("*Categories\n1. [image 120x90] | Live Singing | 3 videos\n2. [image 120x90] | Dance | 3 videos\n", phone.Send("tab 3"));
        // The second category is Dance. Its screen shows the up mark "< " before its title.
        Assert.StartsWith("== < Dance\n1. [image 120x90] | Street dance battle final | 320455 views | 8:43\n", phone.Send("tap 2"));
        Assert.StartsWith(Main, phone.Send("up"));
        // With nothing added yet, Favorites shows only its title.
        Assert.Equal("== < Favorites\n> ", phone.Send("menu favorites"));
    }

    [Fact]
    public void FavoritesAreAddedListedKeptAcrossStartsAndRemoved()
    {
        using var server = new Server();
        string home;
        using (var phone = new Phone(server))
        {
            // Adds "Prank calls gone wrong" from New, then "Street dance battle final" from Top,
            // which is first there by views.
            Assert.Contains("Prank calls gone wrong\n201980 views\nPublished at ", phone.Send("tap 1"));
            Assert.Contains("\n4:56\n[Add to favorites]\n[Play]", phone.Screen);
            Assert.Contains("[Remove from favorites]", phone.Send("click favoriteButton"));
            phone.Send("up");
            phone.Send("tab 2");
            phone.Send("tap 1");
            phone.Send("click favoriteButton");
            home = phone.Home;
        }
        using (var phone = new Phone(server, home))
        {
            // On a new start with the same home, both favorites are still listed, in the order
            // they were added.
            Assert.Matches(@"== < Favorites\n1\. .*Prank calls gone wrong.*\n2\. .*Street dance battle final.*\n> $", phone.Send("menu favorites"));
            // Removing the first favorite turns its button back into "Add to favorites". The two
            // ups then return to the main screen, and Favorites reopens listing only the other
            // video.
            Assert.Contains("[Add to favorites]", phone.Send("tap 1") + phone.Send("click favoriteButton"));
            phone.Send("up");
            phone.Send("up");
            Assert.Matches(@"== < Favorites\n1\. .*Street dance battle final.*\n> $", phone.Send("menu favorites"));
        }
    }

    [Fact]
    public void PlayShowsThePlayerPlayingTheVideo()
    {
        using var server = new Server();
        using var phone = new Phone(server);
        phone.Send("tab 2");
        phone.Send("tap 1");
        // The player screen has no up mark and shows the YouTube id it plays. Back returns to the
        // video's detail screen.
        Assert.Equal("== Video\n[playing d3Gf8sM1pV7]\n> ", phone.Send("click playButton"));
        Assert.StartsWith("== < Video\n[image 120x90]\nStreet dance battle final", phone.Send("back"));
    }

    [Fact]
    public void ThumbnailsLoadedOnceComeFromTheCacheAndMissingOnesLeaveNoImage()
    {
        using var server = new Server();
        // The moved path no longer starts with /thumbs/, so the server answers 404 and the first
        // row shows no image.
        server.Edit("data.json", "thumbs/g6Nm1yU4sE8.png", "missing/g6Nm1yU4sE8.png");
        using var phone = new Phone(server);
        Assert.Contains("\n1. [no image] | Prank calls gone wrong", phone.Screen);
        Assert.Contains("\n2. [image 120x90] | Morning workout routine", phone.Screen);
        // With the server gone, the detail screen still shows the second video's thumbnail,
        // because it was loaded once before.
        server.Dispose();
        Assert.Contains("< Video\n[image 120x90]\nMorning workout routine", phone.Send("tap 2"));
    }

    [Fact]
    public void AdsFollowTheServersPairsAndTheInterstitialHoldsNavigationUntilClosed()
    {
        using var server = new Server();
        // The pair "1 1" and non-empty unit ids make the main screen show a banner. Tapping the
        // first New row then shows an interstitial while the main screen stays behind it.
        server.Edit("settings.json", "\"ad\": \"0 0", "\"ad\": \"1 1");
        server.Edit("settings.json", "\"banner\": \"\", \"interstitial\": \"\"", "\"banner\": \"unit-b\", \"interstitial\": \"unit-i\"");
        using (var phone = new Phone(server))
        {
            Assert.Contains("\n[banner unit-b]\n> ", phone.Screen);
            Assert.Matches(@"^== Best Videos Bigo Live\n(.*\n)*\[interstitial unit-i\]\n> $", phone.Send("tap 1"));
            // Closing the interstitial lets the held navigation go through to the detail screen,
            // which has no banner.
            var detail = phone.Send("close");
            Assert.StartsWith("== < Video\n", detail);
            Assert.DoesNotContain("[banner", detail);
            phone.Send("up");
            phone.Send("tab 3");
            // Opening a category from the Categories tab also shows an interstitial first. The
            // category screen shown after closing it has no banner, and tapping a row there opens
            // the video with no interstitial.
            Assert.EndsWith("[interstitial unit-i]\n> ", phone.Send("tap 1"));
            Assert.DoesNotContain("[banner", phone.Send("close"));
            Assert.StartsWith("== < Video", phone.Send("tap 1"));
        }
        // A pair that is not two numbers gives neither a banner nor an interstitial, so the tap
        // goes straight to the video.
        server.Edit("settings.json", "\"ad\": \"1 1", "\"ad\": \"1 x");
        using (var phone = new Phone(server))
        {
            Assert.DoesNotContain("[banner", phone.Screen);
            Assert.StartsWith("== < Video", phone.Send("tap 1"));
        }
    }
}
