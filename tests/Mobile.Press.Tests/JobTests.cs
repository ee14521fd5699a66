/*
 * Drives the whole app from typed commands and checks the printed screens, the service's console
 * lines and the SQLite cache. Each test calls NewDataFolder, so runs on one folder share the
 * device id, language, favourites and cache an earlier run saved, while a new folder starts as a
 * first install. Run returns the printed text; splitting it on a newline followed by the echoed
 * prompt puts the start screen at index 0 and, at index k, the k-th command with the screen it led
 * to. ServiceMark taken before a run and ServiceSaid(mark) afterwards give what the service logged
 * in between.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mobile.Press.Model;
using SQLite;
using Xunit;
using static Mobile.Press.Tests.Phone;

namespace Mobile.Press.Tests
{
    /// <summary>One test a job, each through the app's head, the stand-in phone and the replacement service.</summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsNewsInFrenchFillsTheCacheAndKeepsTheLanguage()
        {
            var data = NewDataFolder();
            var mark = ServiceMark;
            // The start screen is the French news page offering AR as toolbar item 1, showing at
            // least five rows; tool 1 then switches the language for the next run.
            var first = Run(data, "tool 1\n");
            Assert.StartsWith("== Actualités ==\n[1] AR", first);
            Assert.Contains("1. 15 décembre 2026, 09:30:00 | Le ministre inaugure le nouveau port de pêche", first);
            Assert.Contains("5. 11 décembre 2026", first);
            // A new folder means a first start, so the device registers with a 32-digit hex id,
            // the Guid's N form, and notifications on.
            Assert.Matches("register [0-9a-f]{32} notifications=True", ServiceSaid(mark));
            using (var db = new SQLiteConnection(Path.Combine(data, "Mobile.Press", "MELSARIXPressDB.db3")))
            {
                // The first start caches both languages, not only the one shown: 7 news, 6
                // publications and 6 announcements each for fr and ar.
                Assert.Equal(new[] { 7, 7 }, new[] { "fr", "ar" }.Select(lan => db.Table<Actualites>().Count(a => a.Lan == lan)));
                Assert.Equal(new[] { 6, 6 }, new[] { "fr", "ar" }.Select(lan => db.Table<Publications>().Count(a => a.Lan == lan)));
                Assert.Equal(new[] { 6, 6 }, new[] { "fr", "ar" }.Select(lan => db.Table<Annonces>().Count(a => a.Lan == lan)));
            }

            // The second run on the same folder starts in Arabic, the language tool 1 chose
            // before, and the service still holds a single register line counted from the mark
            // taken before the first run.
            var second = Run(data, "");
            Assert.StartsWith("== الأخبار ==\n[1] FR", second);
            Assert.Single(Regex.Matches(ServiceSaid(mark), "register "));
        }

        [Fact]
        public void NotificationOpensItsItemInTheGivenLanguage()
        {
            // The last three arguments are the notification's item id, type and language: news 103
            // in Arabic opens its details, whose title line is empty and whose toolbar holds
            // favourite and share.
            var news = Run(NewDataFolder(), "back\ntool 1\n", null, "103", "News", "ar");
            Assert.StartsWith("==  ==\n[1] favorie (star_empty.png)  [2] Partager (Share.png)\nimage http://news-service.example/media/news-103.jpg\nندوة صحفية حول ميزانية 2027\n11:30:00, 13 دجنبر 2026\n", news);
            // back leaves the details for the Arabic news list and tool 1 switches it to French,
            // so the last screen is the French list offering AR.
            Assert.StartsWith("== Actualités ==\n[1] AR", LastScreen(news));
            Assert.Contains("video http://news-service.example/media/video-602.mp4 playing", Run(NewDataFolder(), "", null, "602", "Video", "fr"));
            // Video 999 is expected to land on the videos list rather than a player; publication
            // and announcement notifications open their lists in the language given.
            Assert.StartsWith("== Vidéos ==", Run(NewDataFolder(), "", null, "999", "Video", "fr"));
            Assert.StartsWith("== المنشورات ==", Run(NewDataFolder(), "", null, "401", "Publication", "ar"));
            Assert.StartsWith("== Annonces ==", Run(NewDataFolder(), "", null, "201", "Annonce", "fr"));
        }

        [Fact]
        public void MenuOpensPagesAndLinksAndFollowsTheLanguage()
        {
            // After menu opens the list, menu N taps entry N: 5 opens settings, 6, 7 and 9 go to
            // the platform's OpenUriAction, printed as open, and 8 to the share sheet; menu 1,
            // tool 1 and menu then show the entries in Arabic.
            var output = Run(NewDataFolder(), "menu\nmenu 5\nmenu 6\nmenu 7\nmenu 8\nmenu 9\nmenu 1\ntool 1\nmenu\n");
            Assert.Contains("image logo_fr.png\n1. Actualités\n2. Annonces\n3. Publications\n4. Vidéos\n5. Paramètres\n6. Facebook\n7. Twitter\n8. Partager\n9. Site web\n", output);
            Assert.Contains("> menu 5\n== Paramètres ==", output);
            Assert.Contains("> menu 6\nopen http://www.facebook.com/evriza\n", output);
            Assert.Contains("> menu 7\nopen http://twitter.com/evriza?lang=fr\n", output);
            Assert.Contains("> menu 8\nshare \"Télécharger MELSARIX News\": https://play.google.com/store/apps/details?id=APP_PACKAGE_ID&hl=fr\n", output);
            Assert.Contains("> menu 9\nopen http://www.ministry.example/\n", output);
            Assert.Contains("1. الأخبار\n2. الإعلانات\n3. المنشورات\n4. الفيديوهات\n5. الإعدادات\n", LastScreen(output));
        }

        [Fact]
        public void NewsPagesSearchesReloadsSwitchesLanguageAndOpens()
        {
            // screens[0] shows five rows and their appearing loads the next page while the user
            // reads, so screens[1], after tool 2 shows the search bar, reaches row 7; search
            // formation leaves one row at screens[3]; refresh at screens[4] gives back five
            // unfiltered rows; tool 1 at screens[5] switches to Arabic; row 3 at screens[8] opens
            // the third Arabic item's details.
            var output = Run(NewDataFolder(), "back\ntool 2\nsearch formation\nrefresh\ntool 1\ntool 3\nback\nrow 3\n");
            var screens = output.Split("\n> ");
            Assert.DoesNotContain("6. ", screens[0]);
            Assert.Contains("7. 9 décembre 2026, 15:30:00 | Ouverture du salon de l'artisanat", screens[1]);
            Assert.EndsWith("search: formation\n1. 14 décembre 2026, 10:30:00 | Lancement du programme national de formation\n", screens[3]);
            Assert.Contains("5. 11 décembre 2026", screens[4]);
            Assert.DoesNotContain("6. ", screens[4]);
            Assert.Contains("== الأخبار ==\n[1] FR", screens[5]);
            Assert.Contains("[1] FR  [2] SearchVisibility (search.png)  [3] Reload (refresh.png)", screens[6]);
            Assert.Contains("ندوة صحفية حول ميزانية 2027\n", screens[8]);
            Assert.Contains("[1] favorie (star_empty.png)", screens[8]);
        }

        [Fact]
        public void DetailsReportsTheViewTogglesTheFavouriteSharesAndOpensLinks()
        {
            var data = NewDataFolder();
            var mark = ServiceMark;
            // row 1 opens the first news item and reports its view as Actualites 1; tool 1 stars
            // it, tool 2 shares its title and link, and a link tapped in its web view is opened
            // outside, printed as open.
            var output = Run(data, "row 1\ntool 1\ntool 2\nlink http://www.ministry.example/fr/news/1\n");
            Assert.Contains("image http://news-service.example/media/news-1.jpg\nLe ministre inaugure le nouveau port de pêche\n15 décembre 2026, 09:30:00\nweb: <p>Le ministre", output);
            Assert.Matches("info [0-9a-f]{32} Actualites 1", ServiceSaid(mark));
            Assert.Contains("> tool 1\n==  ==\n[1] favorie (star.png)", output);
            Assert.Contains("> tool 2\nshare \"Le ministre inaugure le nouveau port de pêche\": http://www.ministry.example/fr/news/1\n", output);
            Assert.Contains("> link http://www.ministry.example/fr/news/1\nopen http://www.ministry.example/fr/news/1\n", output);

            // The star outlives the run: row 1 on the same folder opens already starred, tool 1
            // clears it, and the second item's details are expected without a share item.
            var again = Run(data, "row 1\ntool 1\nback\nrow 2\n");
            Assert.Contains("> row 1\n==  ==\n[1] favorie (star.png)", again);
            Assert.Contains("> tool 1\n==  ==\n[1] favorie (star_empty.png)", again);
            Assert.DoesNotContain("Partager", LastScreen(again));
        }

        [Fact]
        public void FavouritesListsTheStarredNewsOfTheLanguage()
        {
            // Commands 1 to 6 star French rows 2 and 4, commands 7 to 10 switch to Arabic and star
            // row 1, and tool 3 at screens[11] lists only that Arabic favourite, in a time-first
            // date form; a matching search keeps it at screens[13], search accord leaves none at
            // screens[14], refresh brings it back at screens[15], row 1 at screens[16] opens it
            // starred, and tool 1 at screens[18] lists the two French favourites, newest first.
            var output = Run(NewDataFolder(), "row 2\ntool 1\nback\nrow 4\ntool 1\nback\ntool 1\nrow 1\ntool 1\nback\ntool 3\ntool 2\nsearch الوزير\nsearch accord\nrefresh\nrow 1\nback\ntool 1\n");
            var screens = output.Split("\n> ");
            Assert.Contains("1. 09:30 دجنبر 15, 2026 | الوزير يدشن ميناء الصيد الجديد", screens[11]);
            Assert.DoesNotContain("2. ", screens[11]);
            Assert.Contains("1. 09:30 ", screens[13]);
            Assert.EndsWith("search: accord\n", screens[14]);
            Assert.Contains("1. 09:30 ", screens[15]);
            Assert.Contains("الوزير يدشن ميناء الصيد الجديد\n", screens[16]);
            Assert.Contains("[1] favorie (star.png)", screens[16]);
            Assert.Contains("== Actualités ==\n[1] AR", screens[18]);
            Assert.EndsWith("1. 10:30 décembre 14, 2026 | Lancement du programme national de formation\n2. 12:30 décembre 12, 2026 | Signature d'un accord de coopération régionale\n\n", screens[18]);
        }

        [Fact]
        public void AnnouncementsPageSearchesReportsAndOpensTheirUrl()
        {
            var mark = ServiceMark;
            // menu 2 opens announcements and tool 2 the search bar; search concours leaves two
            // rows at screens[3], row 2 opens item 204's PDF address outside the app and reports
            // Annonces 204, refresh at screens[5] brings five rows back, and tool 1 at screens[6]
            // switches to Arabic.
            var output = Run(NewDataFolder(), "menu 2\ntool 2\nsearch concours\nrow 2\nrefresh\ntool 1\n");
            var screens = output.Split("\n> ");
            Assert.Contains("== Annonces ==", screens[1]);
            Assert.EndsWith("search: concours\n1. 14 décembre 2026, 10:30:00 | Concours de recrutement d'ingénieurs\n2. 12 décembre 2026, 12:30:00 | Résultats du concours des techniciens\n", screens[3]);
            Assert.StartsWith("row 2\nopen http://www.ministry.example/fr/annonces/204.pdf", screens[4]);
            Assert.Matches("info [0-9a-f]{32} Annonces 204", ServiceSaid(mark));
            Assert.Contains("5. 11 décembre 2026", screens[5]);
            Assert.Contains("== الإعلانات ==\n[1] FR", screens[6]);
            Assert.Contains("1. 09:30:00, 15 دجنبر 2026 | طلب عروض لصيانة البنايات", screens[6]);
        }

        [Fact]
        public void PublicationsPageSearchesReportsAndOpensTheirUrl()
        {
            var mark = ServiceMark;
            // Same steps for publications, except that reload here is tool 3 rather than refresh,
            // and the view report reads Publications 402.
            var output = Run(NewDataFolder(), "menu 3\ntool 2\nsearch guide\nrow 1\ntool 3\ntool 1\n");
            var screens = output.Split("\n> ");
            Assert.Contains("== Publications ==", screens[1]);
            Assert.EndsWith("search: guide\n1. 14 décembre 2026, 10:30:00 | Guide de l'investisseur\n", screens[3]);
            Assert.StartsWith("row 1\nopen http://www.ministry.example/fr/publications/402.pdf", screens[4]);
            Assert.Matches("info [0-9a-f]{32} Publications 402", ServiceSaid(mark));
            Assert.Contains("5. 11 décembre 2026", screens[5]);
            Assert.Contains("== المنشورات ==\n[1] FR", screens[6]);
        }

        [Fact]
        public void VideosPageOpensThePlayerWhichReportsAndPlays()
        {
            var mark = ServiceMark;
            // The player reports its view with type Video, not the list name Videos; back at
            // screens[5] returns to the list with its first row no longer the search result, and
            // tool 1 switches it to Arabic.
            var output = Run(NewDataFolder(), "menu 4\ntool 2\nsearch budget\nrow 1\nback\ntool 1\n");
            var screens = output.Split("\n> ");
            Assert.Contains("== Vidéos ==", screens[1]);
            Assert.EndsWith("search: budget\n1. 13 décembre 2026, 11:30:00 | Entretien sur le budget 2027\n", screens[3]);
            Assert.Contains("video http://news-service.example/media/video-603.mp4 playing", screens[4]);
            Assert.Matches("info [0-9a-f]{32} Video 603", ServiceSaid(mark));
            Assert.Contains("1. 15 décembre 2026, 09:30:00 | Discours du ministre au parlement", screens[5]);
            Assert.Contains("== الفيديوهات ==\n[1] FR", screens[6]);
            Assert.Contains("1. 09:30:00, 15 دجنبر 2026 | كلمة الوزير أمام البرلمان", screens[6]);
        }

        [Fact]
        public void SettingsChangeAndSaveTheLanguage()
        {
            var data = NewDataFolder();
            // pick 2 chooses the second picker entry; the page's title and label change to Arabic
            // at once, the single Parameter row keeps notifications on, and the next run on this
            // folder starts in Arabic.
            var output = Run(data, "menu 5\npick 2\n");
            Assert.Contains("== Paramètres ==\nChoix de langue :\npicker: 1. Français *  2. العربية\n", output);
            Assert.Contains("== الإعدادات ==\nاختيار اللغة :\npicker: 1. Français  2. العربية *\n", LastScreen(output));
            using (var db = new SQLiteConnection(Path.Combine(data, "Mobile.Press", "MELSARIXPressDB.db3")))
            {
                Assert.True(db.Table<Parameter>().Single().Notif);
            }
            Assert.StartsWith("== الأخبار ==", Run(data, ""));
        }

        [Fact]
        public void OfflineListsComeFromTheCacheInTheLanguage()
        {
            var data = NewDataFolder();
            // The first run only fills the cache; the second passes Down and still expects the
            // first rows of news in both languages, then Arabic announcements and publications,
            // from the folder's cache.
            Run(data, "");
            var output = Run(data, "tool 1\nmenu 2\nmenu 3\nmenu 4\n", Down);
            var screens = output.Split("\n> ");
            Assert.Contains("1. 15 décembre 2026, 09:30:00 | Le ministre inaugure le nouveau port de pêche", screens[0]);
            Assert.Contains("1. 09:30:00, 15 دجنبر 2026 | الوزير يدشن ميناء الصيد الجديد", screens[1]);
            Assert.Contains("1. 09:30:00, 15 دجنبر 2026 | طلب عروض لصيانة البنايات", screens[2]);
            Assert.Contains("1. 09:30:00, 15 دجنبر 2026 | التقرير السنوي 2026", screens[3]);
            // The videos page ends with no rows, and the first test's cache checks cover only
            // news, publications and announcements; its toolbar items print as bare icon names,
            // the form Name gives items without text.
            Assert.EndsWith("== الفيديوهات ==\n[1] FR  [2] search.png  [3] refresh.png\n\n", output);
            // A notification for news item 3 with Down still opens its French details, from the
            // cache.
            Assert.Contains("Conférence de presse sur le budget 2027\n", Run(data, "", Down, "3", "News", "fr"));
        }
    }
}
