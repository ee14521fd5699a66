/*
 * Subclasses the Xamarin.Forms WebView without adding any members of its own.
 */
using Xamarin.Forms;

namespace Mobile.Press.CustomControls
{
    public class ExtendedWebView : WebView
    {
        public ExtendedWebView()
        {
        }
    }
}
