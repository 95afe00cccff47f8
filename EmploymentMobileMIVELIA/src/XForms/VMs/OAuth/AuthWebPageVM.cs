/*
 * Acts as the browser for an OpenID Connect login by hosting the sign-in page in an in-app web
 * view. InvokeAsync points the web view at the start URL, remembers the end URL, and subscribes to
 * two redirect messages. It returns a task that completes when a callback URL arrives by any of
 * these routes. WebViewNavigating catches navigations to the end URL, cancels them and passes the
 * URL on. The callback completes the task, marks navigation complete, clears itself and navigates
 * back. OnDisappearing then unsubscribes and, if no callback came, broadcasts that the web view is
 * closing.
 */
using System.Threading.Tasks;
using System.Threading;
using System;
using IdentityModel.OidcClient.Browser;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.OAuth
{
    public class AuthWebPageVM : BaseViewModel, IBrowser
    {
        /// <summary>
        /// InvokeAsync sets this field, and the callback clears it after its first run, so later
        /// redirects or messages find it null and do nothing.
        /// </summary>
        private Action<string> _callback;
        private string _callbackUrl { get; set; }
        /// <summary>
        /// OnDisappearing reads this flag to tell a finished login from a page closed before any
        /// callback.
        /// </summary>
        public bool IsNavigationComplete { get; private set; }
        private string _webSource = null;
        public string WebSource
        {
            get => _webSource;
            set => SetProperty(ref _webSource, value);
        }

        public override async Task OnAppearing()
        {
            Log.Verbose("AuthWebPageVM.OnAppearing: Sending OAuth.OIDCWebViewOpened event");
            // The view model itself is the sender of this message, unlike the string sender used
            // by the other messages here.
            MessagingCenter.Send(this, "OAuth.OIDCWebViewOpened");
        }

        public override async Task OnDisappearing()
        {
            Log.Verbose($"AuthWebPageVM.OnDisappearing: IsNavigationComplete:{IsNavigationComplete}");
            if (!IsNavigationComplete)
            {
                MessagingCenter.Send("GenericStringSource", "OAuth.ClosingWebView");
            }
            // Unsubscribing here stops a later InvokeAsync from stacking a second handler on each
            // redirect message.
            MessagingCenter.Unsubscribe<string, string>(this, "OAuth.MyGovRedirectUri");
            MessagingCenter.Unsubscribe<string, string>(this, "OAuth.ADFSRedirectUri");
        }

        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url))
            {
                // Only the part before '?' is logged, so query parameters are kept out of the log.
                Log.Verbose($"AuthWebViewVM.WebViewNavigating: Checking Url:{e.Url.Split('?')[0]}");
                // This is a prefix match: an end URL of myapp:/cb matches myapp:/cb?code=x. An
                // empty end URL disables the check.
                if (!string.IsNullOrEmpty(_callbackUrl) && e.Url.StartsWith(_callbackUrl))
                {
                    Log.Verbose($"AuthWebViewVM.WebViewNavigating: encountered calback url {_callbackUrl}, cancelling navigation and invoking");
                    // Navigation is cancelled so the web view does not try to load the redirect
                    // target, and the full URL, query included, goes to the callback.
                    e.Cancel = true;
                    _callback?.Invoke(e.Url);
                }
            }
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            Log.Verbose($"AuthWebViewVM.InvokeAsync: Beginning Browser based OAuth, StartUrl:{options.StartUrl}, EndUrl:{options.EndUrl}");
            WebSource = options.StartUrl;
            _callbackUrl = options.EndUrl;
            // The start URL is also broadcast with a string sender for any subscriber of that
            // message.
            MessagingCenter.Send("GenericStringSource", "OAuth.IOS.DodgyInitiatingUrl", options.StartUrl);

            MessagingCenter.Subscribe<string, string>(this, "OAuth.MyGovRedirectUri", (sender, url) =>
            {
                Log.Verbose("AuthWebViewVM.InvokeAsync: event OAuth.MyGovRedirectUri called");
                _callback?.Invoke(url);
            });

            MessagingCenter.Subscribe<string, string>(this, "OAuth.ADFSRedirectUri", (sender, url) =>
            {
                Log.Verbose("AuthWebViewVM.InvokeAsync: event OAuth.ADFSRedirectUri called");
                _callback?.Invoke(url);
            });

            // Because the callback clears itself after one run, SetResult is called at most once
            // for each InvokeAsync.
            var task = new TaskCompletionSource<BrowserResult>();
            _callback = url =>
            {
                task?.SetResult(new BrowserResult
                {
                    Response = url
                });
                // The flag is set before GoBack, so the OnDisappearing that follows sees it and
                // skips the closing broadcast.
                IsNavigationComplete = true;
                _callback = null;
                Log.Verbose($"AuthWebViewVM.InvokeAsync: callback cleared, closing webview and navigating back");
                _navigateToScreen.GoBack();
            };
            return task.Task;
        }
    }
}
