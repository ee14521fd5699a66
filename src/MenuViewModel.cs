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
            
            var title_actualite = Resources.TitleActualite;
            var title_annonce = Resources.TitleAnnonce;
            var title_publication = Resources.TitlePublication;
            var title_facebook = Resources.TitleFacebook;
            var title_twitter = Resources.TitleTwitter;
            var title_site = Resources.TitleSite;
            var title_video = Resources.TitleVideo;
            var title_partage = Resources.TitlePartage;
            var title_parametre = Resources.TitleParametre;

            List.Add(new Menu { Title = title_actualite, Icon = "actualite.png", TargetType = typeof(News), IsLink = false });
            List.Add(new Menu { Title = title_annonce, Icon = "communique.png", TargetType = typeof(Announcements), IsLink = false});
            List.Add(new Menu { Title = title_publication, Icon = "publication.png", TargetType = typeof(Publication), IsLink = false });
            List.Add(new Menu { Title = title_video, Icon = "video.png", TargetType = typeof(Video), IsLink = false });
            List.Add(new Menu { Title = title_parametre, Icon = "parametre.png", TargetType = typeof(Parameter), IsLink = false });

            List.Add(new Menu { Title = title_facebook, Icon = "facebook.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = title_twitter, Icon = "twitter.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = title_partage, Icon = "link.png", TargetType = null, IsLink = true });
            List.Add(new Menu { Title = title_site, Icon = "site.png", TargetType = null, IsLink = true });

          

        }


       

        

    
    }
}
