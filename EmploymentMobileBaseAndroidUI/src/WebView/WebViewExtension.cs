/*
 * Loads an HTML string with the app's asset folder as its base URL, so relative links and images
 * resolve against bundled assets.
 */
using Android.Webkit;

namespace Employment.Mobile.Base.AndroidUI.WebView
{
    public static class WebViewExtension
    {
        public static readonly string BaseUrl = "file:///android_asset/";

        public static void LoadHtmlContent(this Android.Webkit.WebView webView, string htmlContent)
        {
            webView.LoadDataWithBaseURL(BaseUrl, htmlContent, "text/html", "utf-8", string.Empty);
        }
    }
}
