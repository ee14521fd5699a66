/*
 * Page that lists publications from an OnDemandPublicationView, which ListViewEx loads five items
 * at a time. Pull-to-refresh, the reload button and a language switch each build a new collection
 * after calling App.LoadDataToLocal. Tapping an item reports its Id to WebApiClient and then opens
 * its Url outside the app. The search bar filters the loaded collection by title.
 */
using Mobile.Press.Business;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Mobile.Press.Model;

using Mobile.Press.CustomControls;

namespace Mobile.Press.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Publication : ContentPage
	{
		/// <summary>
		/// These statics are shared by every Publication instance. They are copied from App in the
		/// constructor and again after each language switch.
		/// </summary>
		public static TextAlignment TextAlignment;
		public static string DateStringFormat;
		public static ToolbarItemOrder toolbarItemOrder;

		OnDemandPublicationView MyCollectionView=new OnDemandPublicationView();

		public Publication()
		{
			var itemToolbar = new ToolbarItem
			{
				Text = "AR" 
				,
				Order = ToolbarItemOrder.Default
			};
			toolbarItemOrder = global::Xamarin.Forms.Device.OS == TargetPlatform.Android ? ToolbarItemOrder.Secondary : ToolbarItemOrder.Secondary;
			itemToolbar.Clicked += ChangeLangue_Clicked;
			ToolbarItems.Add(itemToolbar);
			// The button shows the language it switches to: "AR" while French is active, "FR"
			// otherwise.
			itemToolbar.Text = AppResources.Resources.language == "fr" ? "AR" : "FR";
			Title = AppResources.Resources.TitlePublication;
			// This must run before LoadItems, because ListValue is created by the XAML.
			InitializeComponent();
			LoadItems();
			TextAlignment = App.TextAlignment;
			DateStringFormat = App.DateStringFormat;
		}


		/// <summary>
		/// When newCollection is false, the existing collection is simply rebound. Replacing
		/// ItemsSource also drops any active search filter.
		/// </summary>
		protected void LoadItems(bool newCollection=false)
		{
			if(newCollection)
			{
				MyCollectionView = new OnDemandPublicationView();
				App.LoadDataToLocal();
			}
			ListValue.ItemsSource = MyCollectionView;
			ListViewEx.SetPageSize(ListValue, 5);

			ListViewEx.LoadItemsOnDemand<Model.Publications>(ListValue, MyCollectionView);
		}

		private void OnRefresh(object sender, EventArgs e)
		{
			var list = (ListView)sender;
			// LoadItems returns synchronously, so the refresh indicator clears as soon as the
			// rebinding finishes.
			list.IsRefreshing = true;
			LoadItems(true);
			list.IsRefreshing = false;
		}

		public async void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			var list = (ListView)sender;
			// Clearing the selection in OnAppearing raises this handler with null, which this
			// check skips.
			if(list.SelectedItem != null)
			{
				Model.Publications publication = (Model.Publications)list.SelectedItem;
				// The call is awaited, so the link opens only after the report finishes. If the
				// report throws, the link is not opened.
				await Task.Run(() => { return WebApiClient.SendInfo("Publications", publication.Id); });
				if(!string.IsNullOrEmpty(publication.Url) && publication.Url != null && !string.IsNullOrEmpty(publication.Url))
				{
					Device.OpenUri(new Uri(publication.Url));
				}
			}
		}
         

		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			var searchText = SearchBar.Text;
			// The match is a case-insensitive substring test, so "rap" matches "Rapport annuel".
			// The query is lazy and is re-run each time the list enumerates it.
			if(!string.IsNullOrEmpty(searchText))
				this.ListValue.ItemsSource = this.MyCollectionView.Where(w => w.Title.ToLower().Contains(searchText.ToLower()));
			else
				this.ListValue.ItemsSource = this.MyCollectionView;
		}

		private void Recherche_Clicked(object sender, EventArgs e)
		{
			SearchBar.IsVisible = !SearchBar.IsVisible;
		}

		private void SearchBar_Unfocused(object sender, FocusEventArgs e)
		{
			SearchBar.IsVisible = false;
		}

		private void Reload_Clicked(object sender, EventArgs e)
		{
			LoadItems(true);
		}

		private void ChangeLangue_Clicked(object sender, EventArgs e)
		{
			// SelectedIndex "1" maps to "fr" and any other value maps to "ar". The language is
			// saved and applied before ChangeLanguage reads the resources.
			var language = AppResources.Resources.SelectedIndex == "1" ? "fr" : "ar";
			App.DataUtilities.SaveLanguage(language);
			App.SetLanguage(language);
			ChangeLanguage();
		}
		private void ChangeLanguage()
		{
			// Index 0 is the language item, because the constructor adds it before
			// InitializeComponent.
			ToolbarItems[0].Text = AppResources.Resources.language == "fr" ? "AR" : "FR";
			Title = AppResources.Resources.TitlePublication;
			TextAlignment = App.TextAlignment;
			LoadItems(true);
			DateStringFormat = App.DateStringFormat;
		}

		protected override void OnAppearing()
		{
			
			// Clearing the selection lets the same item be tapped again when the user returns to
			// the page.
			ListValue.SelectedItem = null;
		}
	}
}
