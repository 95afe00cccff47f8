/*
 * Subclasses WebView without adding any members, so it behaves exactly as WebView.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Controls
{
    public class PdfWebView : WebView
    {
    }
}
