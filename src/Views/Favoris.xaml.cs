/*
 * Shows a paged list of Model.Actualites items in ListValue, five per page, backed by an on-demand
 * collection that is rebuilt on refresh, reload or language switch. A search bar filters the
 * current collection by title, and selecting an item pushes a Details page. A toolbar item
 * switches between French and Arabic by saving the choice, applying it app-wide and redrawing the
 * page.
 */
using Mobile.Press.Business;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Press.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Favoris : ContentPage
    {
        /// <summary>
        /// Static, so every Favoris instance shares the last value written; it is reassigned from
        /// App.TextAlignment in the constructor and after each language change.
        /// </summary>
        public static TextAlignment TextAlignment;
        public static Xamarin.Forms.Color SemiTransparentColor;
        OnDemandFavorisView MyCollectionView = new OnDemandFavorisView();

        public Favoris()
        {
            // Black at 30% opacity.
            SemiTransparentColor = new Xamarin.Forms.Color(0, 0, 0, 0.3);
            Title = AppResources.Resources.TitleActualite;
            //Changer la langue
            var changeLang = new ToolbarItem()
            {
                Text = AppResources.Resources.language == "fr" ? "AR" : "FR",
                Order = ToolbarItemOrder.Default
            };
            // ChangeLanguage later reads ToolbarItems[0], so this item must stay the first toolbar
            // item.
            changeLang.Clicked += ChangeLangue_Clicked;
            ToolbarItems.Add(changeLang);
            InitializeComponent();
            LoadItems();
            TextAlignment = App.TextAlignment;
        }

        /// <summary>
        /// With newCollection true, a fresh collection replaces the field and App.LoadDataToLocal
        /// runs; otherwise the existing collection is rebound as is.
        /// </summary>
        protected void LoadItems(bool newCollection = false)
        {
            if (newCollection)
            {
                MyCollectionView = new OnDemandFavorisView();
                App.LoadDataToLocal();
            }
            ListValue.ItemsSource = MyCollectionView;
            CustomControls.ListViewEx.SetPageSize(ListValue, 5);
            CustomControls.ListViewEx.LoadItemsOnDemand<Model.Actualites>(ListValue, MyCollectionView);
        }

        void OnRefresh(object sender, EventArgs e)
        {
            try
            {
                var list = (ListView)sender;
                // The spinner is reset in both paths so a failed reload never leaves it spinning.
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

        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var listview = (ListView)sender;
            // Clearing SelectedItem in OnAppearing raises this event again with null, which must
            // not open a page.
            if (listview.SelectedItem != null)
            {
                var detailPage = new Details(listview.SelectedItem)
                {
                    BindingContext = listview.SelectedItem
                };
                _ = Navigation.PushAsync(detailPage);
            }
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = SearchBar.Text;

            if (!string.IsNullOrEmpty(searchText))
            {
                // Case-insensitive match against items already in the collection, so "Sport"
                // matches a title "Le sport du jour".
                ListValue.ItemsSource = MyCollectionView.Where(w => w.Title.ToLower().Contains(searchText.ToLower()));
            }
            else
            {
                ListValue.ItemsSource = MyCollectionView;
            }
        }

        void Recherche_Clicked(object sender, EventArgs e)
        {
            SearchBar.IsVisible = !SearchBar.IsVisible;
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
            // SelectedIndex "1" maps to French; any other value maps to Arabic.
            var lang = AppResources.Resources.SelectedIndex == "1" ? "fr" : "ar";
            App.DataUtilities.SaveLanguage(lang);
            App.SetLanguage(lang);
            ChangeLanguage();
        }

        void ChangeLanguage()
        {
            ToolbarItems[0].Text = AppResources.Resources.language == "fr" ? "AR" : "FR";
            Title = AppResources.Resources.TitleActualite;
            TextAlignment = App.TextAlignment;
            // Reloading with a new collection makes the list pick up the newly selected language.
            LoadItems(true);
        }

        protected override void OnAppearing()
        {
            // Clearing the selection lets the same item be tapped again after returning from
            // Details.
            ListValue.SelectedItem = null;
        }
    }
}
