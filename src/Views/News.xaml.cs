/*
 * Shows news items in a list backed by an on-demand collection that loads them five at a time,
 * with a title search, pull-to-refresh, reload, a link to favorites and a detail page for each
 * selected item. Either constructor stores App's text alignment, date format and a translucent
 * black in static fields, so every News instance shares the values the latest one wrote. A toolbar
 * button switches between French and Arabic by saving the choice, applying it and rebuilding the
 * list. The id constructor also fetches one news item once the page exists, then shows its details
 * or else builds a MainPage that wraps a new News.
 */
using Mobile.Press.Business;
using Mobile.Press.CustomControls;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Press.Views
{
    public partial class News : ContentPage
    {
        /// <summary>
        /// Replaced by LoadItems(true). Search filters whichever instance is current.
        /// </summary>
        private OnDemandNewsView _myCollectionView = new OnDemandNewsView();
        public static TextAlignment TextAlignment;
        public static string DateStringFormat;
        public static Color SemiTransparentColor;
        public static ToolbarItemOrder ToolbarItemOrder;
        public News()
        {
            try
            {
                // Black at 30% opacity.
                SemiTransparentColor = new Color(0, 0, 0, 0.3);
                //Changer la langue
                var changeLang = new ToolbarItem()
                {
                    Text = AppResources.Resources.language == "fr" ? "AR" : "FR",
                    Order = ToolbarItemOrder.Default
                };
                ToolbarItemOrder = Device.RuntimePlatform == Device.Android ? ToolbarItemOrder.Primary : ToolbarItemOrder.Primary;
                changeLang.Clicked += ChangeLangue_Clicked;
                // Added before InitializeComponent, so it sits at ToolbarItems[0], the index
                // ChangeLanguage relies on.
                ToolbarItems.Add(changeLang);
                // ListValue comes from the XAML, so InitializeComponent must run before LoadItems
                // uses it.
                InitializeComponent();
                LoadItems();
                Title = AppResources.Resources.TitleActualite;
                TextAlignment = App.TextAlignment;
                DateStringFormat = App.DateStringFormat;
            }
            catch (Exception)
            {
                throw;
            }
        }


        public News(string id)
        {
            try
            {
                SemiTransparentColor = new Color(0, 0, 0, 0.3);
                //Changer la langue
                var changeLang = new ToolbarItem()
                {
                    Text = AppResources.Resources.language == "fr" ? "AR" : "FR",
                    Order = ToolbarItemOrder.Default
                };

                changeLang.Clicked += ChangeLangue_Clicked;
                ToolbarItems.Add(changeLang);
                Title = AppResources.Resources.TitleActualite;
                InitializeComponent();
                LoadItems();
                TextAlignment = App.TextAlignment;
                DateStringFormat = App.DateStringFormat;
                // Runs the fetch after the constructor returns, so the page exists before details
                // are pushed over it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var notifiedNews = await WebApiClient.GetNewsById(id);
                    // A null result or an Id of 0 counts as not found.
                    if (notifiedNews != null && notifiedNews.Id != 0)
                    {
                        var details = new Details(notifiedNews);

                        details.BindingContext = notifiedNews;
                        Navigation.PushAsync(details);
                    }
                    else
                    {
                        // Builds a MainPage whose detail is a NavigationPage around a News made
                        // with the parameterless constructor.
                        MainPage firstPage = new MainPage(null, null);
                        firstPage.Detail = new NavigationPage(
                            (Page)Activator.CreateInstance(typeof(Mobile.Press.Views.News)));
                    }
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Fonctions
        /// <summary>
        /// With newCollection true, it creates a fresh collection and calls App.LoadDataToLocal
        /// before rebinding. Otherwise it rebinds the existing one.
        /// </summary>
        protected void LoadItems(bool newCollection = false)
        {
            if (newCollection)
            {
                _myCollectionView = new OnDemandNewsView();
                App.LoadDataToLocal();
            }
            ListValue.ItemsSource = _myCollectionView;
            // The list requests items in pages of five.
            ListViewEx.SetPageSize(ListValue, 5);
            ListViewEx.LoadItemsOnDemand(ListValue, _myCollectionView);
        }
        #endregion

        /// <summary>
        /// LoadItems runs synchronously, so the spinner stays on only while it runs. Failures clear
        /// the spinner and show an alert.
        /// </summary>
        async void OnRefresh(object sender, EventArgs e)
        {
            try
            {
                ListView view = (ListView)sender;

                view.IsRefreshing = true;

                LoadItems(true);

                view.IsRefreshing = false;
            }
            catch
            {
                ((ListView)sender).IsRefreshing = false;
                await DisplayAlert("Erreur", "Une erreur est survenue, nous sommes notifié.", "Fermer");
            }
        }
        /// <summary>
        /// OnAppearing clears the selection, so picking the same item again after returning raises
        /// this event again.
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var listview = (ListView)sender;
            if (listview.SelectedItem != null)
            {
                var details = new Details(listview.SelectedItem);
                details.BindingContext = listview.SelectedItem;
                Navigation.PushAsync(details);
            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = SearchBar.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                // Matching ignores case through ToLower. For example, "eco" matches "Economie".
                ListValue.ItemsSource = _myCollectionView.Where(w => w.Title.ToLower().Contains(searchText.ToLower()));
            }
            else
                ListValue.ItemsSource = _myCollectionView;
        }

        /// <summary>
        /// Each click flips the bar between shown and hidden.
        /// </summary>
        private void Recherche_Clicked(object sender, EventArgs e)
        {
            SearchBar.IsVisible = !SearchBar.IsVisible;
        }
        private void Favoris_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Favoris());
        }

        /// <summary>
        /// The bar also hides when it loses focus.
        /// </summary>
        private void SearchBar_Unfocused(object sender, FocusEventArgs e)
        {
            SearchBar.IsVisible = false;
        }

        /// <summary>
        /// Same rebuild as a refresh, without the spinner. The alert is not awaited.
        /// </summary>
        private void Reload_Clicked(object sender, EventArgs e)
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

        private void ChangeLangue_Clicked(object sender, EventArgs e)
        {
            // A SelectedIndex of "1" selects French. Any other value selects Arabic.
            var newCulture = AppResources.Resources.SelectedIndex == "1" ? "fr" : "ar";
            // Saves the choice first, then applies it, then refreshes the page's texts.
            App.DataUtilities.SaveLanguage(newCulture);
            App.SetLanguage(newCulture);
            ChangeLanguage();
        }
        private void ChangeLanguage()
        {
            // The button shows the other language: "AR" while French is active.
            ToolbarItems[0].Text = AppResources.Resources.language == "fr" ? "AR" : "FR";
            Title = AppResources.Resources.TitleActualite;
            TextAlignment = App.TextAlignment;
            DateStringFormat = App.DateStringFormat;
            LoadItems(true);
        }
        protected override void OnAppearing()
        {
            // Clears the last selection so the list can select it again.
            ListValue.SelectedItem = null;
        }
    }
}
