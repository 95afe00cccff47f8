/*
 * WebView client that keeps link navigation inside the same WebView. On top of the default
 * handling, it logs load errors, HTTP errors and finished pages through Serilog at Verbose level.
 */
using Android.Webkit;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI.Shared
{
    public class JSWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            // Loads the requested URL in this same view rather than handing it to another app;
            // returning false also lets the WebView go on with the load itself.
            view.LoadUrl(request.Url.ToString());
            return false;
        }

        public override void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            Log.Verbose($"JSWebViewClient.OnReceivedError: Code:{error.ErrorCode}, Description:{error.DescriptionFormatted}");
        }

        public override void OnReceivedHttpError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            base.OnReceivedHttpError(view, request, errorResponse);
            Log.Verbose($"JSWebViewClient.OnReceivedHttpError: Code:{errorResponse.StatusCode}, Description:{errorResponse.ToString()}");
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
            Log.Verbose("JSWebViewClient.OnPageFinished: Url:" + url);
        }
    }
}
