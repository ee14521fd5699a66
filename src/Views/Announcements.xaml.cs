/*
 * Shows a list of announcements that loads five items at a time, with a title search,
 * pull-to-refresh, a reload button and a French/Arabic toggle. The constructor must add the
 * language button before InitializeComponent, and must call InitializeComponent before LoadItems.
 * LoadItems(true) replaces the collection and calls App.LoadDataToLocal. Reload, refresh and a
 * language change all go through that path.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Press.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Announcements : ContentPage
    {
        /// <summary>
        /// Static copies of App settings, refreshed in the constructor and on each language switch;
        /// because they are static, all instances of the page share them.
        /// </summary>
        public static TextAlignment TextAlignment;
        public static string DateStringFormat;
        public static ToolbarItemOrder toolbarItemOrder;
        /// <summary>
        /// Backing collection bound to ListValue; a reload replaces it instead of clearing it, so
        /// the search filter always reads the current instance.
        /// </summary>
        private Business.OnDemandAnnonceView MyCollectionView = new Business.OnDemandAnnonceView();
        public Announcements()
        {
            // The button shows the language it switches to: "AR" while French is active, otherwise
            // "FR".
            var changeLang = new ToolbarItem
            {
                Text = AppResources.Resources.language == "fr" ? "AR": "FR",
                Order = ToolbarItemOrder.Default
            };

            toolbarItemOrder = Device.RuntimePlatform == Device.Android ? ToolbarItemOrder.Primary : ToolbarItemOrder.Primary;

            changeLang.Clicked += ChangeLangue_Clicked;

            ToolbarItems.Add(changeLang);

            TextAlignment = Mobile.Press.App.TextAlignment;

            Title = AppResources.Resources.TitleAnnonce;

            // ListValue and SearchBar come from the XAML, so they exist only after this call.
            InitializeComponent();

            LoadItems();

            DateStringFormat = Mobile.Press.App.DateStringFormat;
		}


        /// <summary>
        /// With newCollection true, the already loaded pages are discarded and local data is
        /// reloaded before rebinding with a page size of 5.
        /// </summary>
        protected void LoadItems(bool newCollection = false)
        {
            if (newCollection)
            {
                MyCollectionView = new Business.OnDemandAnnonceView();
                App.LoadDataToLocal();
            }

            ListValue.ItemsSource = MyCollectionView;

            CustomControls.ListViewEx.SetPageSize(ListValue, 5);

            CustomControls.ListViewEx.LoadItemsOnDemand<Model.Annonces>(ListValue, MyCollectionView);
        }

        

        void OnRefresh(object sender, EventArgs e)
        {
            var listView = (ListView)sender;

            listView.IsRefreshing = true;
            LoadItems(true);

            listView.IsRefreshing = false;
        }
		
        public async void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var list = (ListView)sender;
            if (list.SelectedItem == null)
            {
                return;
            }

            var announcement = (Model.Annonces)list.SelectedItem;

            // The selection is reported on a worker thread and awaited before any URL opens.
            await System.Threading.Tasks.Task.Run(() => { return Business.WebApiClient.SendInfo("Annonces", announcement.Id); });

            if (!string.IsNullOrEmpty(announcement.Url))
            {
                if (announcement.Url != null && !string.IsNullOrEmpty(announcement.Url))
                {
                    Device.OpenUri(new Uri(announcement.Url));
                    return;
                }
                
            }
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = SearchBar.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                // Matches titles case-insensitively among the items loaded so far; for example,
                // "CONC" matches "Concours". Empty text restores the whole collection.
                ListValue.ItemsSource = MyCollectionView.Where(w => w.Title.ToLower().Contains(searchText.ToLower()));
                return;
            }
            ListValue.ItemsSource = MyCollectionView;
        }

        void Recherche_Clicked(object sender, EventArgs e)
        {
            this.SearchBar.IsVisible = !this.SearchBar.IsVisible;
        }
        void SearchBar_Unfocused(object sender, FocusEventArgs e)
        {
            this.SearchBar.IsVisible = false;
        }
        void Reload_Clicked(object sender, EventArgs e)
        {
            LoadItems(true);
        }

        void ChangeLangue_Clicked(object sender, EventArgs e)
        {
            // A SelectedIndex of "1" gives "fr"; any other value gives "ar".
            var language = AppResources.Resources.SelectedIndex == "1" ? "fr": "ar";

            App.DataUtilities.SaveLanguage(language);
            App.SetLanguage(language);
            ChangeLanguage();

        }
        void ChangeLanguage()
        {
            // Index 0 is the language button, because the constructor adds it before
            // InitializeComponent.
            ToolbarItems[0].Text = AppResources.Resources.language == "fr" ? "AR" : "FR";
            Title = AppResources.Resources.TitleAnnonce;

            TextAlignment = Mobile.Press.App.TextAlignment;
            LoadItems(true);
            DateStringFormat = Mobile.Press.App.DateStringFormat;
        }
        protected override void OnAppearing()
        {
            // Clearing the selection lets the same announcement be tapped again later; OnSelection
            // ignores the null this produces.
            ListValue.SelectedItem = null;
        }
	}
}
