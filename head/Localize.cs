using System.Globalization;
using Mobile.Press.Utilities;
using Xamarin.Forms;

[assembly: Dependency(typeof(Mobile.Press.Head.Localize))]

namespace Mobile.Press.Head
{
    /// <summary>Makes the chosen language current, so that dates and resources follow it.</summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;

        public void SetLocale(CultureInfo ci)
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = ci;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
        }
    }
}
