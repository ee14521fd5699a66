/*
 * Sets up the app: gets the shared local database, starts background calls to WebApiClient for
 * news, publications and announcements, optionally switches the UI culture, then shows MainPage.
 * The database accessor is created on first read and reused by every caller, and both constructors
 * read it first through CheckParameter. The resource language then picks text alignment and date
 * formats.
 */
using Mobile.Press.Business;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Press
{
    public partial class App : Application
    {
        /// <summary>
        /// Cached instance behind DataUtilities; stays null until that property is first read.
        /// </summary>
        private static DataAccess database = null;
        public App()
        {
            DataUtilities.CheckParameter();
            InitializeComponent();
            LoadDataToLocal();
            MainPage = new MainPage(null, null);
        }
        public App(string id, string type, string lang)
        {
            DataUtilities.CheckParameter();
            InitializeComponent();
            LoadDataToLocal();
            SetLanguage(lang);
            MainPage = new MainPage(id, type);
        }


        public static DataAccess DataUtilities
        {
            get
            {
                if (database == null)
                {
                    // The file path comes from the platform's ISQLite service, so the location
                    // differs per platform.
                    database = new DataAccess(DependencyService.Get<ISQLite>().GetLocalFilePath("MELSARIXPressDB.db3"));
                }
                return database;
            }
        }
        public static string Link()
        {
            return "http://news-service.example/api";
        }
        public static string Language => AppResources.Resources.language;
        /// <summary>
        /// Being async void, the caller cannot await it: the constructors go on to build MainPage
        /// while the three calls, run one after another on a pool thread, may still be in progress.
        /// </summary>
        public static async void LoadDataToLocal()
        {
            await Task.Run(async() =>
            {
                await WebApiClient.GetLocalNews(0, 100);
                await WebApiClient.GetLocalPublication(0, 100);
                await WebApiClient.GetLocalAnnonce(0, 100);
            });
        }
        public static void SetLanguage(string langue)
        {
            // Any value other than exactly "fr", including null or "en", selects the "ar-Ma"
            // culture.
            langue = ((langue == "fr") ? "fr-Fr" : "ar-Ma");
            var ci = new CultureInfo(langue);
            AppResources.Resources.Culture = ci;
            DependencyService.Get<Utilities.ILocalize>().SetLocale(ci);
        }

        public static TextAlignment TextAlignment
        {
            get
            {
                // Arabic reads right to left, so End places text on the reading side.
                if (Language == "ar")
                    return TextAlignment.End;
                return TextAlignment.Start;
            }
        }

        public static string DateStringFormat
        {
            get
            {
                if (Language == "ar")
                    return "{0:HH:mm:ss, d MMMM yyyy}";
                return "{0:d MMMM yyyy, HH:mm:ss}";
            }
        }

        public static Page GetMainPage()
        {
            // Unlike the constructors, this wraps MainPage in a NavigationPage.
            return new NavigationPage(new MainPage(null, null)) { };
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
