/*
 * Settings page that switches the app language between French and Arabic with a picker. The
 * constructor localizes the page text, then preselects the picker entry at the index held in
 * resources; changing the picker saves and applies the other language, then relabels the page.
 */
namespace Mobile.Press.Views
{
    using System.Resources;
    using AppResources;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Parameter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Parameter : ContentPage
	{
        public Parameter()
		{
            InitializeComponent();
            this.ChangeLanguage();
            // The resource string is parsed as an int and used as a position in the picker's
            // items, so it must be a valid index.
            this.pickerLanguage.SelectedItem = this.pickerLanguage.ItemsSource[int.Parse(Mobile.Press.AppResources.Resources.SelectedIndex)];
		}

        private void pickerLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string language = App.Language;
            // Index 0 means French and 1 means Arabic; the handler acts only when the picked entry
            // differs from App.Language, so "fr" with index 0 does nothing.
            if ((language == "fr" && this.pickerLanguage.SelectedIndex == 1) || (language == "ar" && this.pickerLanguage.SelectedIndex == 0))
            {
                string newlanguage = this.pickerLanguage.SelectedIndex == 1 ? "ar" : "fr";
                App.DataUtilities.SaveLanguage(newlanguage);
                App.SetLanguage(newlanguage);
                this.ChangeLanguage();
            }
        }

        private void ChangeLanguage()
        {
            this.labelLangue.HorizontalTextAlignment = App.TextAlignment;
            this.pickerLanguage.Title = Mobile.Press.AppResources.Resources.ChoseLangue;
            this.labelLangue.Text = Mobile.Press.AppResources.Resources.ChoseLangue;
            this.Title = Mobile.Press.AppResources.Resources.TitleParametre;
        }
    }
}
