/*
 * Builds the app's fixed menu: the constructor fills an observable list with nine entries, each
 * with a localized title from the resource strings and an icon file name. The first five name a
 * page type to open; the last four have no page type and are flagged as links.
 */
using Mobile.Press.AppResources;
using Mobile.Press.Model;
using Mobile.Press.Views;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Menu = Mobile.Press.Model.Menu;

namespace Mobile.Press.Views
{
   public class MenuViewModel : ObservableProperty
    {

        public ObservableCollection<Menu> List { get; set; } = new ObservableCollection<Menu>();


        public MenuViewModel()
        {
            
            // The collection keeps insertion order, so the order of these Add calls is the order a
            // bound list shows.
            List.Add(new Menu { Title = Resources.TitleActualite, Icon = "actualite.png", TargetType = typeof(News), IsLink = false });
            List.Add(new Menu { Title = Resources.TitleAnnonce, Icon = "communique.png", TargetType = typeof(Announcements), IsLink = false});
            List.Add(new Menu { Title = Resources.TitlePublication, Icon = "publication.png", TargetType = typeof(Publication), IsLink = false });
            List.Add(new Menu { Title = Resources.TitleVideo, Icon = "video.png", TargetType = typeof(Video), IsLink = false });
            List.Add(new Menu { Title = Resources.TitleParametre, Icon = "parametre.png", TargetType = typeof(Parameter), IsLink = false });

            // These entries have no page to build, so IsLink is what sets them apart from the ones
            // above.
            List.Add(new Menu { Title = Resources.TitleFacebook, Icon = "facebook.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = Resources.TitleTwitter, Icon = "twitter.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = Resources.TitlePartage, Icon = "link.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = Resources.TitleSite, Icon = "site.png", TargetType = null, IsLink = true });

          

        }


       

        

    
    }
}
