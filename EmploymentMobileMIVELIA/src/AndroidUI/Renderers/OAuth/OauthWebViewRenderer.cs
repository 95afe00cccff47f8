/*
 * Sets up the Android web view behind the OAuth web view control for a sign-in flow. When a new
 * element arrives it enables script and DOM storage, turns off all file access, and installs an
 * internal web view client that is given this renderer. It clears stored cookies when the resolved
 * OIDC service asks for it, and then enables cookies. Touch dispatch stops parent views from
 * intercepting gestures.
 */
using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Employment.Mobile.MIVELIA.AndroidUI.OAuth;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using Android.OS;
using Android.Views;

[assembly: ExportRenderer(typeof(Employment.Mobile.MIVELIA.XForms.Controls.OAuthWebView), typeof(Employment.Mobile.MIVELIA.AndroidUI.Renderers.OAuth.OauthWebViewRenderer))]

namespace Employment.Mobile.MIVELIA.AndroidUI.Renderers.OAuth
{
    public class OauthWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// The service is resolved from the service factory on every access, not cached.
        /// </summary>
        private IOIDCService _oIDCService { get { return ServiceFactory.Resolve<IOIDCService>(); } }

        public OauthWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.DomStorageEnabled = true;
                // File access from the page and from file URLs is disabled here, which is the
                // opposite of the PDF renderer.
                Control.Settings.AllowFileAccess = false;
                Control.Settings.AllowFileAccessFromFileURLs = false;
                Control.Settings.AllowUniversalAccessFromFileURLs = false;
                Control.SetWebViewClient(new WebViewClientInternal(this));

                if (_oIDCService.ClearCookiesDuringLogin)
                {
                    // Clear all cookies (in memory too)
                    Log.Verbose($"OauthWebViewRenderer.OnElementChanged: Clearing cookies before login to force revalidation");
                    // API levels above 21 use RemoveAllCookies with no callback, while 21 and
                    // lower use the older RemoveAllCookie.
                    if ((int)Build.VERSION.SdkInt > 21)
                    {
                        CookieManager.Instance.RemoveAllCookies(null);
                    }
                    else
                    {
                        CookieManager.Instance.RemoveAllCookie();
                    }
                }

                // Allow cookies
                CookieManager.Instance.SetAcceptCookie(true);
                CookieManager.Instance.AcceptThirdPartyCookies(Control);
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Asks the parent to stop intercepting touches before each event reaches the web view,
            // so an enclosing scroll view cannot take scroll or swipe gestures away from the page.
            Parent.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
        }
    }
}
