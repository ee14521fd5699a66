/*
 * Shows one news item's HTML detail in a web view, with toolbar buttons that toggle it as a "News"
 * favorite and, when it has a post URL, share it. The constructor stores the item in a static
 * field that the click handlers read later. It reports the view in the background and sets the
 * star icon from a blocking favorite lookup.
 */
using Mobile.Press.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Mobile.Press.Business;
using Plugin.Share;

namespace Mobile.Press.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Details : ContentPage
    {
        /// <summary>
        /// Static, so every Details page shares it, and each new page replaces it.
        /// </summary>
        static Actualites value = new Actualites();
        public static TextAlignment TextAlignment;
        public static string DateStringFormat;

        public Details(object item)
        {
            TextAlignment = App.TextAlignment;
            InitializeComponent();
            value = (Actualites)item;
            // Runs without being awaited, so the page opens without waiting for the report to
            // finish.
            System.Threading.Tasks.Task.Run(() => WebApiClient.SendInfo("Actualites", value.Id));
            // The lookup blocks the constructor on .Result. A non-null favorite gives the filled
            // star.
            var star = new ToolbarItem
            {
                Text = "favorie",
                Order = ToolbarItemOrder.Default,
                Icon = (App.DataUtilities.GetFavorie(value.Id, "News").Result != null ? "star.png" : "star_empty.png")
            };
            star.Clicked += this.Star_Clicked;
            ToolbarItems.Add(star);
            // The share button is added only for a non-empty URL, so Share_Clicked can rely on
            // UrlPost.
            if (value.UrlPost != null && string.IsNullOrEmpty(value.UrlPost) == false)
            {
                {
                    var share = new ToolbarItem
                    {
                        Text = "Partager",
                        Order = ToolbarItemOrder.Primary,
                        Icon = "Share.png"
                    };
                    share.Clicked += this.Share_Clicked;
                    ToolbarItems.Add(share);
                }
            }
            ShowHtml(value.Detail);
            DateStringFormat = App.DateStringFormat;
        }

        #region Toolbar events
        private void Share_Clicked(object sender, EventArgs e)
        {
            CrossShare.Current.Share(value.UrlPost.ToString(), value.Title.ToString());
        }

        private void Star_Clicked(object sender, EventArgs e)
        {
            // The icon name holds the favorite state. This works because the star is added first,
            // at index 0.
            if ((string)ToolbarItems[0].Icon == "star.png")
            {
                App.DataUtilities.DeleteFavorieByType(value.Id, "News");
                ToolbarItems[0].Icon = "star_empty.png";
            }
            else
            {
                App.DataUtilities.AddFavorieByType(value, "News");
                ToolbarItems[0].Icon = "star.png";
            }
        }
        #endregion

        public void ShowHtml(string htmlValue)
        {
            browser.WidthRequest = 640;
            browser.HeightRequest = 640;
            var htmlSource = new HtmlWebViewSource();
            htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
            htmlSource.Html = htmlValue;

            browser.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
            browser.Source = htmlSource;

            // Keeps htmlSource's binding context matching the browser's, so the "HTMLDesc" binding
            // can resolve.
            browser.BindingContextChanged += (sender, args) => { htmlSource.BindingContext = browser.BindingContext; };
        }

        private void browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Matches both http and https. Other schemes still load inside the view.
            if (e.Url.StartsWith("http"))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                }
                catch { }
                // Cancels even when OpenUri throws, so the link never loads in the view.
                e.Cancel = true;
            }
        }
    }
}
