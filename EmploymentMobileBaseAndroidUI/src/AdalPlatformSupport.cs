/*
 * Connects the ADAL library to Android. A static constructor runs once, before the first use of
 * AdalPlatformSupport. It tells ADAL to open AdalAuthenticationActivity as its sign-in screen and
 * installs a custom authentication extension. Each instance wraps the calling activity, which it
 * uses to build platform parameters and to clear web session cookies. AdalWebView ignores any
 * client handed to it and installs a CustomAdalWebViewClient built from the hosting activity's
 * "Callback" extra and a progress dialog, stores that client on the activity, and adds the
 * "Tokenator" bridge when PIN STS is on.
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Microsoft.IdentityModel.Clients.ActiveDirectory;
    using PlatformParameters = Microsoft.IdentityModel.Clients.ActiveDirectory.AndroidPlatformParameters;
    using Serilog;

    /// <summary>
    /// Implementation of the IAdalPlatformSupport that supports Android
    /// </summary>
    public class AdalPlatformSupport : IAdalPlatformSupport
    {
        /// <summary>
        /// Set once in the constructor. Used as the context for cookie syncing and as the owner of
        /// the platform parameters.
        /// </summary>
        private Activity callerActivity;

        static AdalPlatformSupport()
        {
            // Assign the activity we defined
            PlatformParameters.AuthenticationAgentViewType = typeof(AdalAuthenticationActivity);
            AuthenticationController.CustomAuthenticationExtension = new AuthenticationExtension();
        }

        public AdalPlatformSupport(Activity callerActivity)
        {
            this.callerActivity = callerActivity;
        }

        public void ClearSessionCookies()
        {
            // Clear outstanding session cookies
            Android.Webkit.CookieSyncManager.CreateInstance(this.callerActivity);
            // Only session cookies are removed; persistent cookies remain.
            Android.Webkit.CookieManager.Instance.RemoveSessionCookie();
            Android.Webkit.CookieSyncManager.Instance.Sync();
        }

        public IPlatformParameters Context
        {
            get
            {
                // Each read builds a new parameters object, always bound to the same caller
                // activity.
                return new PlatformParameters(this.callerActivity);
            }
        }
    }

    public class AdalWebView : Android.Webkit.WebView
    {
        /// <summary>
        /// Set by SetWebViewClient when the view's context is an AuthenticationAgentActivity;
        /// otherwise it is null.
        /// </summary>
        protected AuthenticationAgentActivity Activity;

        public AdalWebView(Context context)
          : base(context)
        {
        }

        public AdalWebView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public AdalWebView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public AdalWebView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public AdalWebView(Context context, IAttributeSet attrs, int defStyle, bool privateBrowsing)
            : base(context, attrs, defStyle, privateBrowsing)
        {
        }

        public override void SetWebViewClient(WebViewClient client)
        {
            try
            {
                var progressDialog = new ProgressDialog(this.Context);
                // The title feature has to be dropped before the dialog is shown, so the request
                // is made here while the dialog is built.
                progressDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
                this.Activity = this.Context as AuthenticationAgentActivity;
                // When the context is not an AuthenticationAgentActivity, no client is installed
                // at all, not even the one passed in.
                if (this.Activity != null)
                {
                    // The client argument is ignored. The callback comes from the hosting
                    // activity's intent and is null when there is no intent.
                    CustomAdalWebViewClient adalWebViewClient = new CustomAdalWebViewClient(this.Activity.Intent?.GetStringExtra("Callback"), progressDialog);
                    base.SetWebViewClient(adalWebViewClient);
                    this.Activity.client = adalWebViewClient;

                    if (Portable.AdalSettings.Current?.UsePinSts ?? false)
                    {
                        this.AddJavascriptInterface(new TokenatorJSBridge(this.Context), "Tokenator");
                    }
                }
            }
            catch (Exception)
            {
                // Logs the context's type name to identify the failing host. The bare throw then
                // rethrows the original exception with its stack trace intact.
                Log.Error(new Exception("AdalWebView.SetWebViewClient: Context is :" + this.Context?.GetType().Name), string.Empty);
                throw;
            }
        }
    }
}
