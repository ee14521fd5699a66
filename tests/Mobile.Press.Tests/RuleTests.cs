/*
 * Runs the app's rules inside the test process. The static constructor gives the app a fresh
 * temporary data folder, installs Xamarin.Forms platform services and loads the head assembly
 * before any test starts. Network tests point HttpClient's process-wide default proxy at the news
 * service, or at a closed port to force offline behaviour. App.Language is shared static state, so
 * each test sets the language it needs; tests run one at a time because of the assembly attribute
 * in Phone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Mobile.Press.Business;
using Mobile.Press.CustomControls;
using Mobile.Press.Model;
using Mobile.Press.Views;
using Octane.Xam.VideoPlayer;
using TextPhone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Press.Tests
{
    /// <summary>The rules that the jobs rest on, run in this process on a data folder of its own.</summary>
    public class RuleTests
    {
        static RuleTests()
        {
            // This is set before any app code runs, so whatever the app stores under XDG_DATA_HOME
            // goes into a new temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Phone.NewDataFolder());
            // Xamarin.Forms needs platform services before any page or view, such as VideoFroms,
            // is built.
            Device.PlatformServices = new PlatformServices(new UiLoop());
            // The head's services are found in the assemblies loaded when the app first asks for one.
            Assert.NotNull(typeof(Head.Localize).Assembly);
        }

        /// <summary>
        /// Each call uses a new folder, so rows written by other tests never show up here.
        /// </summary>
        private static DataAccess NewDatabase() => new DataAccess(Path.Combine(Phone.NewDataFolder(), "test.db3"));

        [Fact]
        public async Task PagesFollowTheTokenUntilOneComesBackEmpty()
        {
            // With pages of 5, the first load gives ids 1–5 and the second gives 6 and 7. Because
            // that second page was not empty, HasMoreItems stays true until a third load comes
            // back empty.
            HttpClient.DefaultProxy = new WebProxy(Phone.Service);
            App.SetLanguage("fr");
            var news = new OnDemandNewsView();
            await news.LoadMoreItemsAsync(5);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, news.Select(n => n.Id));
            await news.LoadMoreItemsAsync(5);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, news.Select(n => n.Id));
            Assert.True(news.HasMoreItems);
            await news.LoadMoreItemsAsync(5);
            Assert.Equal(7, news.Count);
            Assert.False(news.HasMoreItems);
        }

        [Fact]
        public void FavouriteIsAddedWithItsNewsListedInItsLanguageAndRemoved()
        {
            var db = NewDatabase();
            App.SetLanguage("fr");
            db.AddFavorieByType(new Actualites { Id = 42, Title = "Favorite", Lan = "fr", Date_Ac = DateTime.Today }, "News");
            Assert.Equal("Favorite", db.GetNewsModel(42).Result.Title);
            Assert.Equal(42, db.GetNewsFavoriteModelByPage(0, 5).Result.Single().Id);
            // Favourites are listed only in their own language, so the French favourite disappears
            // from the list while it is still stored.
            App.SetLanguage("ar");
            Assert.Empty(db.GetNewsFavoriteModelByPage(0, 5).Result);
            db.DeleteFavorieByType(42, "News");
            Assert.Null(db.GetFavorie(42, "News").Result);
        }

        [Fact]
        public void LanguageIsSavedRestoredAndSetsTheTextDirectionAndDates()
        {
            var path = Path.Combine(Phone.NewDataFolder(), "test.db3");
            // On an empty database, CheckParameter falls back to French, Start alignment and a
            // day-first date format.
            new DataAccess(path).CheckParameter();
            Assert.Equal(("fr", TextAlignment.Start, "{0:d MMMM yyyy, HH:mm:ss}"), (App.Language, App.TextAlignment, App.DateStringFormat));
            new DataAccess(path).SaveLanguage("ar");
            // A new DataAccess on the same file restores the saved "ar", which brings End
            // alignment and a time-first date format.
            new DataAccess(path).CheckParameter();
            Assert.Equal(("ar", TextAlignment.End, "{0:HH:mm:ss, d MMMM yyyy}"), (App.Language, App.TextAlignment, App.DateStringFormat));
            // A null language leaves the current one as it is.
            App.SetLanguage(null);
            Assert.Equal("ar", App.Language);
        }

        [Fact]
        public async Task OfflineTheCacheServesTheCurrentLanguage()
        {
            // Nothing listens at this address, so every request fails and only cached news can
            // answer.
            HttpClient.DefaultProxy = new WebProxy(Phone.Down);
            App.DataUtilities.SaveNewsList(new List<Actualites>
            {
                new Actualites { Id = 901, Title = "Hors ligne", Lan = "fr", Date_Ac = DateTime.Today },
                new Actualites { Id = 902, Title = "دون اتصال", Lan = "ar", Date_Ac = DateTime.Today },
            });
            App.SetLanguage("ar");
            var news = new OnDemandNewsView();
            await news.LoadMoreItemsAsync(5);
            Assert.Equal(902, news.Single().Id);
            // Item 901 is French, so it is not found while the language is Arabic.
            Assert.Null(await WebApiClient.GetNewsById("901"));
            App.SetLanguage("fr");
            Assert.Equal("Hors ligne", (await WebApiClient.GetNewsById("901")).Title);
        }

        [Fact]
        public void VideoPlaysWhenShownAndPausesWhenLeft()
        {
            HttpClient.DefaultProxy = new WebProxy(Phone.Service);
            var page = new VideoFroms(new Videos { id = 601, urlvideo = "http://news-service.example/media/video-601.mp4" });
            var player = (VideoPlayer)page.Content;
            // Appearing sets the video source and starts playback, and disappearing pauses it.
            page.SendAppearing();
            Assert.Equal("http://news-service.example/media/video-601.mp4", player.Source.ToString());
            Assert.True(player.IsPlaying);
            page.SendDisappearing();
            Assert.False(player.IsPlaying);
        }
    }
}
