/*
 * Xamarin.Forms page whose compiled XAML layout is built in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Press.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View : ContentPage
    {
        public View()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }

        private void MainBtn_OnClicked(object sender, System.EventArgs e)
        {

        }
    }
}
