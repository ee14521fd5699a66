/*
 * Plays a video item passed in: the constructor stores it and reports its id in the background,
 * appearing loads and starts its URL, and disappearing pauses it. The field is static, so every
 * instance plays the last item constructed.
 */
using Octane.Xam.VideoPlayer;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Press.Model;
using Mobile.Press.Business;

namespace Mobile.Press.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoFroms : ContentPage
	{
        static Videos _value = new Videos();
		public VideoFroms (object item)
		{
			
			InitializeComponent ();
            _value = (Videos)item;
            // Not awaited, so construction does not wait for the report.
            Task.Run(() => WebApiClient.SendInfo("Video", _value.id));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            videoPlayer.Source = ((VideoSource)_value.urlvideo);
            videoPlayer.Play();
        }

        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.videoPlayer.Pause();
        }

    }
}
