/*
 * Builds the app's master-detail shell: a side menu whose rows are built in code, and a detail
 * area holding a navigation page. The constructor copies the app's language and text alignment
 * into static fields, binds the menu view model, builds the row template and picks the first
 * detail page from the optional id and type. Whenever the menu opens or closes, a language change
 * since the last check rebuilds the view model and the template. A tapped row either opens or
 * shares a link, or replaces the detail page.
 */
namespace Mobile.Press
{
	using Plugin.Share;
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
		Views.MenuViewModel _menuModel;
		public static TextAlignment TextAlignment;
		public static string Language;
		public static string Logo;

		/// <summary>
		/// Created on first read, so the constructor's binding always gets an instance.
		/// </summary>
		private Views.MenuViewModel MenuModel
		{
			get
			{
				if (_menuModel == null)
				{
					_menuModel = new Views.MenuViewModel();
				}
				return _menuModel;
			}

			set
			{
				_menuModel = value;
				OnPropertyChanged(nameof(MenuModel));
			}
		}
		public MainPage(string id = null, string type = null)
        {
            Language = App.Language;
			TextAlignment = App.TextAlignment;
			InitializeComponent();

            BindingContext = MenuModel;
			LoadDataTemplate();
			// The static Language field holds the language last rendered, so comparing it with
			// App.Language detects a switch made while the menu was shown.
			this.IsPresentedChanged += (sender, e) =>
			{
				if (Language != App.Language)
				{
					Language = App.Language;TextAlignment = App.TextAlignment;
					BindingContext = new Views.MenuViewModel();
					LoadDataTemplate();
				}
			};
			// A non-empty id whose type matches none of the four cases leaves Detail unassigned.
			if (!String.IsNullOrEmpty(id))
			{
				switch (type)
				{
					case "Publication": Detail = new NavigationPage(new Views.Publication()); break;
					case "News": Detail = new NavigationPage(new Views.News(id)); break;
					case "Annonce": Detail = new NavigationPage(new Views.Announcements()); break;
					case "Video": Detail = new NavigationPage(new Views.Video(id)); break;
				}
			}else Detail = new NavigationPage(new Views.News());
		}
		private void LoadDataTemplate()
		{
			DataTemplate cellTemplate = new DataTemplate(() =>
			{

				// For "ar" the row hugs the end and puts the label before the icon, so rows read
				// right to left.
				StackLayout layout = new StackLayout()
				{
					HorizontalOptions = Language == "ar" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(20, 10, 20, 10),
					Spacing = 20,
					BackgroundColor = Color.Transparent
				};

				Label titlelabel = new Label()
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 18,
					HorizontalTextAlignment = TextAlignment ,
					VerticalOptions = LayoutOptions.Center
				};
				titlelabel.SetBinding(Label.TextProperty, "Title");
				titlelabel.SetBinding(Label.TextColorProperty, "TextColor");

				Image icon = new Image()
				{
					VerticalOptions = LayoutOptions.Center
				};
				icon.SetBinding(Image.SourceProperty, "Icon");

				if (App.Language == "ar")
				{
					layout.Children.Add(titlelabel);
					layout.Children.Add(icon);
				}
				else
				{
					layout.Children.Add(icon);
					layout.Children.Add(titlelabel);
				}
				return new ViewCell()
				{
					View = layout
				};
			});
			navigationList.ItemTemplate = cellTemplate;
		}
		private void navigationList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			Model.Menu navigationPageItem = (Model.Menu) e.Item;

			// Link rows are told apart by icon file name; any other link icon falls through to the
			// last profile link, which carries the current language.
			if (navigationPageItem.IsLink)
			{
				if(navigationPageItem.Icon == "facebook.png")
				{
					Device.OpenUri(new Uri("http://www.facebook.com/evriza"));
				}else if(navigationPageItem.Icon == "site.png")
				{
					Device.OpenUri(new Uri("http://www.ministry.example"));
				}else if(navigationPageItem.Icon == "link.png")
				{
					var appLink = Device.RuntimePlatform == "Android" ? "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID&hl=fr" : "https://itunes.apple.com/fr/app/APP_NAME/idAPP_STORE_ID?mt=8";
					CrossShare.Current.Share(appLink, "Télécharger MELSARIX News");
				}
				else Device.OpenUri(new Uri("http://twitter.com/evriza?lang="+Language));
			}
			else
			{
				// TargetType must be a Page type with a parameterless constructor; the menu is
				// then closed.
				Detail = new NavigationPage((Page)Activator.CreateInstance(navigationPageItem.TargetType));
				IsPresented = false;
			}
		}
	}


}
