/*
 * Code-behind for a page that lists videos in pages of five loaded on demand, lets the user filter
 * them by title, and opens a detail page for a chosen video. The collection lives in
 * _myCollectionView and is rebuilt by LoadItems whenever the page appears, is refreshed or
 * reloaded, or switches language. A second constructor takes a video id, fetches that video with a
 * three-second wait, and pushes its detail page when the fetch returns a video with a non-zero id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Press.Business;
using Mobile.Press.CustomControls;
using Mobile.Press.Model;
using System.Threading.Tasks;
using Mobile.Press.AppResources;
using System.Linq;

namespace Mobile.Press.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Video : ContentPage
    {

        /// <summary>
        /// Backing collection for the list; LoadItems(true) swaps in a new instance, so the search
        /// filter always reads the current one.
        /// </summary>
        OnDemandVideoView _myCollectionView = new OnDemandVideoView();

        /// <summary>
        /// These fields are static, so every Video instance shares them and each constructor or
        /// language change overwrites them from App.
        /// </summary>
        public static TextAlignment TextAlignment;
        public static string DateStringFormat;
        public static Color SemiTransparentColor;
        public static ToolbarItemOrder ToolbarItemOrder;

        public Video()
        {

            SemiTransparentColor = new Color(0, 0, 0, 0.3);

            // The button shows the other language: with "fr" active it reads "AR", otherwise "FR".
            ToolbarItem langue = new ToolbarItem
            {
                Text = AppResources.Resources.language == "fr" ? "AR" : "FR",
                Order = ToolbarItemOrder.Default
            };

            ToolbarItemOrder = Device.RuntimePlatform == Device.Android ? ToolbarItemOrder.Primary : ToolbarItemOrder.Primary;

            langue.Clicked += ChangeLangue_Clicked;

            // Added before InitializeComponent, so it is the first toolbar item; ChangeLanguage
            // relies on finding it at index 0.
            ToolbarItems.Add(langue);

            InitializeComponent();

            LoadItems();

            Title = AppResources.Resources.TitleVideo;

            TextAlignment = App.TextAlignment;

            DateStringFormat = App.DateStringFormat;
        }

        public Video(string id)
        {
            try
            {

                SemiTransparentColor = new Color(0, 0, 0, 0.3);

                ToolbarItem langue = new ToolbarItem
                {
                    Text = AppResources.Resources.language == "fr" ? "AR" : "FR",
                    Order = ToolbarItemOrder.Default
                };

                langue.Clicked += ChangeLangue_Clicked;
                ToolbarItems.Add(langue);

                Title = AppResources.Resources.TitleVideo;


                InitializeComponent();

                LoadItems();

                TextAlignment = App.TextAlignment;


                Videos notifiedVideo = new Videos();

                // Blocks the constructor for at most 3000 ms; on timeout the task is not
                // cancelled, and notifiedVideo keeps whatever value it holds when the check below
                // runs.
                Task.Run(() =>
                {

                    notifiedVideo = WebApiClient.GetVideoById(id).Result;

                }).Wait(3000);

                // A video whose id is 0 counts as not found, as does null.
                if (notifiedVideo != null && notifiedVideo.id != 0)
                {

                    var videoPage = new VideoFroms(notifiedVideo) { BindingContext = notifiedVideo };

                    Navigation.PushAsync(videoPage);

                }
                else
                {
                    // When no video came back, builds a MainPage whose Detail wraps a new Video
                    // list page created through its parameterless constructor.
                    MainPage firstPage = new MainPage(null, null);
                    firstPage.Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Video)));


                }
            }
            catch (Exception)
            {

                throw;
            }


        }


        /// <summary>
        /// With newCollection true, replaces the collection and calls App.LoadDataToLocal first; in
        /// every case, rebinds the list and registers on-demand loading with a page size of 5.
        /// </summary>
        protected void LoadItems(bool newCollection = false)
        {
            if (newCollection)
            {
                _myCollectionView = new OnDemandVideoView();

                App.LoadDataToLocal();
            }

            ListValue.ItemsSource = _myCollectionView;
            ListViewEx.SetPageSize(ListValue, 5);
            ListViewEx.LoadItemsOnDemand(ListValue, _myCollectionView);
        }

        void OnRefresh(object sender, EventArgs e)
        {
            try
            {
                var list = (ListView)sender;
                // The flag is set and cleared within the same synchronous call.
                list.IsRefreshing = true;
                LoadItems(true);
                list.IsRefreshing = false;
            }
            catch
            {
                ((ListView)sender).IsRefreshing = false;
                DisplayAlert("Erreur", "Une erreur est survenue, nous sommes notifié.", "Fermer");
            }

        }

        /// <summary>
        ///  Aller à l'item de la liste séléctionné
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var listview = (ListView)sender;

            if (listview.SelectedItem != null)
            {
                var view = new VideoFroms(listview.SelectedItem) { BindingContext = listview.SelectedItem };

                // Opens a detail page bound to the tapped item; OnAppearing clears the selection
                // afterwards so the same row can be chosen again.
                Navigation.PushAsync(view);
            }
        }

        void SearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {

            string searchText = SearchBar.Text;

            if (!string.IsNullOrEmpty(searchText))
            {
                // Case-insensitive substring match on Title: "sport" keeps "Le Sport du jour". It
                // filters only items already in the collection.
                ListValue.ItemsSource = _myCollectionView.Where(w => w.Title.ToLower().Contains(searchText.ToLower()));
            }
            else
            {
                ListValue.ItemsSource = _myCollectionView;
            }
        }

        void Recherche_Clicked(object sender, EventArgs e)
        {
            SearchBar.IsVisible = !SearchBar.IsVisible;
        }

        void Favoris_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Favoris());
        }

        void SearchBar_Unfocused(object sender, FocusEventArgs e)
        {
            SearchBar.IsVisible = false;
        }

        void Reload_Clicked(object sender, EventArgs e)
        {
            try
            {
                LoadItems(true);
            }
            catch
            {
                DisplayAlert("Erreur", "Une erreur est survenue, nous sommes notifié.", "Fermer");
            }
        }

        void ChangeLangue_Clicked(object sender, EventArgs e)
        {

            // SelectedIndex "1" selects "fr"; any other value selects "ar".
            var language = AppResources.Resources.SelectedIndex == "1" ? "fr" : "ar";

            App.DataUtilities.SaveLanguage(language);

            App.SetLanguage(language);

            ChangeLanguage();
        }


        private void ChangeLanguage()
        {
            // Index 0 is the language button added in the constructor.
            ToolbarItems[0].Text = AppResources.Resources.language == "fr" ? "AR" : "FR";

            Title = AppResources.Resources.TitleVideo;

            TextAlignment = App.TextAlignment;

            DateStringFormat = App.DateStringFormat;

            LoadItems(true);
        }

        /// <summary>
        /// Each appearance clears the selection and calls ChangeLanguage, which reloads the
        /// collection through LoadItems(true).
        /// </summary>
        protected override void OnAppearing()
        {
            ListValue.SelectedItem = null;
            ChangeLanguage();
        }

    }
}
