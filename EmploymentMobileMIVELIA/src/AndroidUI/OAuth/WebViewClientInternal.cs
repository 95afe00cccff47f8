/*
 * Intercepts navigation and certificate errors in an Android Forms WebView used for OAuth sign-in.
 * Navigations to either configured redirect URI are cancelled and their URL is broadcast through
 * MessagingCenter, while navigations to intercept URLs are reloaded with a bearer token header
 * once an access token exists. The config is resolved lazily from the OIDC service and replaced
 * whenever an "OAuth.OIDCConfig.Changed" message arrives; that subscription is removed on dispose.
 * SSL errors are grouped by certificate so one warning dialog shows per certificate, and choosing
 * "Go back" cancels the handlers queued for it.
 */
using System;
using System.Collections.Generic;
using Android.Net.Http;
using Android.Webkit;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.OIDC;

namespace Employment.Mobile.MIVELIA.AndroidUI.OAuth
{
    public class WebViewClientInternal : FormsWebViewClient
    {
        /// <summary>
        /// Handlers waiting on an open warning dialog, keyed by certificate through a value-based
        /// comparer; created on the first SSL error.
        /// </summary>
        private Dictionary<SslCertificate, List<SslErrorHandler>> _inProgress;
        private OIDCConfig _oIDCConfig;

        /// <summary>
        /// Resolved from the service only while no config is held; after that, new values arrive
        /// only through the message subscription in the constructor.
        /// </summary>
        private OIDCConfig OIDCConfig
        {
            get
            {
                if (_oIDCConfig == null)
                {
                    _oIDCConfig = ServiceFactory.Resolve<IOIDCService>().OIDCConfig;
                }

                return _oIDCConfig;
            }
        }

         public WebViewClientInternal(WebViewRenderer webViewRenderer) : base(webViewRenderer)
        {
            MessagingCenter.Subscribe<OIDCConfig>(this, "OAuth.OIDCConfig.Changed", (config) =>
            {
                Log.Verbose(string.Format("WebViewClientInternal.ctor, {0} event with new config: {1}", "OAuth.OIDCConfig.Changed", config));
                _oIDCConfig = config;
            });
        }

        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
        {
            // Checks run in order: MyGov redirect, then ADFS redirect, then intercept URLs;
            // returning true stops the WebView from loading the URL itself.
            if (!string.IsNullOrEmpty(OIDCConfig?.MyGovRedirectUri) && request.Url.ToString().DoesUrlStartWithPartial(OIDCConfig?.MyGovRedirectUri))
            {
                MessagingCenter.Send("GenericStringSource", "OAuth.MyGovRedirectUri", request.Url.ToString());

                return true;
            }

            if (!string.IsNullOrEmpty(OIDCConfig?.ADFSRedirectUri) && request.Url.ToString().DoesUrlStartWithPartial(OIDCConfig?.ADFSRedirectUri))
            {
                MessagingCenter.Send("GenericStringSource", "OAuth.ADFSRedirectUri", request.Url.ToString());

                return true;
            }

            if (!string.IsNullOrEmpty(OIDCConfig?.Token?.AccessToken) && request.Url.ToString().DoesUrlMatchAnyPartial(OIDCConfig?.InterceptUrls))
            {
                // The original request headers are kept and the Authorization header is added to
                // them before the URL is loaded again.
                var headers = request.RequestHeaders ?? new Dictionary<string, string>();
                headers.Add("Authorization", $"Bearer {OIDCConfig.Token.AccessToken}");

                view.LoadUrl(request.Url.ToString(), headers);
                return true;
            }

            return base.ShouldOverrideUrlLoading(view, request);
        }

        public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
        {
            if (_inProgress == null)
            {
                _inProgress = new Dictionary<SslCertificate, List<SslErrorHandler>>(new SslCertificateEqualityComparer());
            }

            // A repeat error for a certificate whose dialog is already open only queues its
            // handler and shows nothing further.
            if (_inProgress.TryGetValue(error.Certificate, out var knownHandlers))
            {
                knownHandlers.Add(handler);
                return;
            }

            // The list starts empty: the first handler is not queued but captured by the dialog
            // callback and cancelled there directly.
            _inProgress[error.Certificate] = new List<SslErrorHandler>();

            var dlg = new Android.App.AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
            dlg.SetTitle("Security warning");
            dlg.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            dlg.SetMessage("There are problems with the security certificate for this site.");
            // The dialog offers only this button, so queued handlers stay pending until the user
            // goes back.
            dlg.SetNegativeButton("Go back", (sender, args) =>
            {
                UpdateInProgressHandlers(error.Certificate, h => h.Cancel());
                handler.Cancel();
            });
            dlg.Create().Show();
        }

        protected override void Dispose(bool disposing)
        {
            MessagingCenter.Unsubscribe<OIDCConfig>(this, "OAuth.OIDCConfig.Changed");

            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the update to each queued handler, then removes the certificate so a later error
        /// for it opens a new dialog; an unknown certificate does nothing.
        /// </summary>
        private void UpdateInProgressHandlers(SslCertificate certificate, Action<SslErrorHandler> update)
        {
            if (!_inProgress.TryGetValue(certificate, out var handlers))
            {
                return;
            }

            foreach (var handler in handlers)
            {
                update(handler);
            }

            handlers.Clear();
            _inProgress.Remove(certificate);
        }

        /// <summary>
        /// Two certificates match when both distinguished names and both validity dates are equal;
        /// the hash mixes the same four fields with the multiplier 397 so matching certificates
        /// hash alike.
        /// </summary>
        private class SslCertificateEqualityComparer : IEqualityComparer<SslCertificate>
        {
            public bool Equals(SslCertificate x, SslCertificate y)
            {
                return Equals(x.IssuedTo, y.IssuedTo) &&
                       Equals(x.IssuedBy, y.IssuedBy) &&
                       x.ValidNotBeforeDate.Equals(y.ValidNotBeforeDate) &&
                       x.ValidNotAfterDate.Equals(y.ValidNotAfterDate);
            }

            private bool Equals(SslCertificate.DName x, SslCertificate.DName y)
            {
                // Same reference, including both null, counts as equal before the null check.
                if (x == y)
                    return true;
                if (x == null || y == null)
                    return false;
                return x.GetDName().Equals(y.GetDName());
            }

            public int GetHashCode(SslCertificate obj)
            {
                return ((((GetHashCode(obj.IssuedTo) * 397) ^ GetHashCode(obj.IssuedBy)) * 397) ^ obj.ValidNotBeforeDate.GetHashCode()) * 397 ^ obj.ValidNotAfterDate.GetHashCode();
            }

            private int GetHashCode(SslCertificate.DName dname)
            {
                return dname.GetDName().GetHashCode();
            }
        }
    }
}
