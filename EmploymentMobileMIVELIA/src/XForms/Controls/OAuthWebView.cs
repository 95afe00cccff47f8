using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Controls
{
    /// <summary>
    /// The sign-in web view. It differs from WebView only by type, so the platform can give it its
    /// own renderer (Android: OauthWebViewRenderer, which enables JavaScript and cookies).
    /// </summary>
    public class OAuthWebView : WebView
    {
    }
}
