/*
 * Hosts the sign-in web page in a portrait activity. OnCreate reads the "Url" and "Callback"
 * intent extras and builds a NoValidationWebViewClient from the callback. It attaches that client
 * to the layout's web view, hands it to the field inherited from AuthenticationAgentActivity,
 * turns on JavaScript and loads the URL. When the current AdalSettings enable UsePinSts, the page
 * also gets the "Tokenator" JavaScript bridge. The client subclass logs every loaded resource and
 * cancels any page load that raises an SSL error.
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Webkit;
    using Microsoft.IdentityModel.Clients.ActiveDirectory;
    using Serilog;

    [Activity(Label = "Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AdalAuthenticationActivity : AuthenticationAgentActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            var url = this.Intent.GetStringExtra("Url");
            var callback = this.Intent.GetStringExtra("Callback");
            // on start fire the UI webview to point to authn Url
            Android.Webkit.WebView webView = FindViewById<Android.Webkit.WebView>(Resource.Id.agentWebView);

            NoValidationWebViewClient webViewClient = new NoValidationWebViewClient(callback);

            webView.SetWebViewClient(webViewClient);

            this.client = webViewClient;

            webView.Settings.JavaScriptEnabled = true;

            webView.LoadUrl(url);

            // A missing settings object counts the same as a false flag, so the bridge is left out
            // in both cases.
            if (Portable.AdalSettings.Current?.UsePinSts ?? false)
            {
                webView.AddJavascriptInterface(new TokenatorJSBridge(this), "Tokenator");
            }
        }

        /// <summary>
        /// Navigates back when the home button of the action bar is pressed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == 16908332) // Android.Resource.Id.Home
            {
                OnBackPressed();
            }

            // Returns true for every item, so the menu event counts as handled even when it was
            // not the home button.
            return true;
        }
    }

    //// subclass that overrides the receive ssl logic
    internal class NoValidationWebViewClient : AdalWebViewClient
    {
        public NoValidationWebViewClient(string callback)
        : base(callback)
        {
        }

        public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            // Only the error kind and the certificate are logged before the load is stopped.
            Log.Information($"AdalAuthenticationActivity.OnReceivedSslError, error: {error.PrimaryError}, certificate: {error.Certificate}");
            // Cancel aborts the load, so a page with a certificate problem is never shown. This
            // client never calls Proceed.
            handler.Cancel();
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
        }

        public override void OnLoadResource(Android.Webkit.WebView view, string url)
        {
            // Each resource URL is logged at verbose level before the base client handles it.
            Log.Verbose("AdalAuthenticationActivity.OnLoadResource: " + url);
            base.OnLoadResource(view, url);
        }
    }
}
