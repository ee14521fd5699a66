/*
 * Declares reading the current culture and setting a new one.
 */
using Xamarin.Forms;

namespace Mobile.Press.Utilities
{
    public interface ILocalize
    {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
        void SetLocale(System.Globalization.CultureInfo ci);
    }
}
