/*
 * Routes the ADAL sign-in WebView's navigation, errors and loading spinner. ADAL URLs go to the
 * base client. Links with common external schemes are handed to another app, and every other URL
 * is kept out of the WebView. A load error is replaced by an HTML page holding
 * AdalService.LoginError, unless the failing request targets the redirect URI. The optional
 * spinner is shown when a non-file page starts and dismissed when any page finishes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Net.Http;
using Android.Webkit;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Employment.Mobile.Base.AndroidUI.WebView;
using Employment.Mobile.Base.Portable;
using System;

namespace Employment.Mobile.Base.AndroidUI
{
    public class CustomAdalWebViewClient : AuthenticationAgentActivity.AdalWebViewClient
    {
		/// <summary>
		/// May be null; both PageLoadStarted and PageLoadCompleted check for that before using it.
		/// </summary>
		private ProgressDialog mSpinner;

		public CustomAdalWebViewClient(string callback, ProgressDialog spinner)
			:base(callback)
		{
			mSpinner = spinner;
		}

		public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
		{
			var url = request.Url.ToString();
			Serilog.Log.Debug("ADAL WebView ShouldOverrideUrlLoading " + url);

			// ADAL URLs are left to the base class to decide whether the WebView loads them.
			if (AdalSettings.Current.IsAdalLinks(url))
			{
				return base.ShouldOverrideUrlLoading(view, request);
			}

			var uri = Android.Net.Uri.Parse(url);

			// URLs with any other scheme fall through without being opened at all.
			if (uri.Scheme == "http" || uri.Scheme == "https" || uri.Scheme == "tel" || uri.Scheme == "mailto" || uri.Scheme == "geo" || uri.Scheme == "market")
			{
				// Open link in browser
				try
				{
					OpenLinkInBrowser(url, (Activity)(view as Android.Views.View).Context);
				}
				catch (ActivityNotFoundException ex)
				{
					// If no app can handle the URL directly, a chooser titled "Open with" is
					// offered for the same VIEW intent.
					Serilog.Log.Error(ex, "CustomAdalWebViewClient.ShouldOverrideUrlLoading: failed to open url " + url + ", Request chooser");
					var intent = new Intent(Intent.ActionView);
					intent.SetData(uri);
					NavigationExtension.StartActivityWithChooser((view as Android.Views.View).Context, intent, "Open with");
				}
			}

			// Returning true stops the WebView from loading every non-ADAL URL itself.
			return true;
		}

		public override void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
		{
			base.OnReceivedError(view, request, error);

			// Errors on requests whose URL starts with the redirect URI leave the current page
			// untouched.
			if (request.Url != null && request.Url.ToString().StartsWith(AdalSettings.Current.RedirectUri, StringComparison.Ordinal))
            {
                return ;
            }

			var htmlTemplate = "<html>\r\n    <head>\r\n        <meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>\r\n    </head>\r\n        <body>\r\n            {message}\r\n        </body>\r\n</html>";

			// The {ErrorDetails} placeholder in LoginError is filled with the WebView's error
			// description. The result then fills {message} in the template, whose viewport meta
			// tag scales the page to the device width.
			var errorMessage = AdalService.LoginError.Replace("{ErrorDetails}", error.Description);
			var htmlString = htmlTemplate.Replace("{message}", errorMessage);
			WebViewExtension.LoadHtmlContent(view, htmlString);

			Serilog.Log.Debug("CustomAdalWebViewClient.OnReceivedError: ADAL WebView Error: " + errorMessage);
		}

		public override void OnReceivedSslError(Android.Webkit.WebView view, SslErrorHandler handler, SslError error)
		{
			// SSL errors are never overridden; the load is cancelled.
			handler.Cancel();
		}

		public override void OnPageFinished(Android.Webkit.WebView view, string url)
		{
			// The spinner is dismissed before the base class handles the finished page.
			PageLoadCompleted(view);
			base.OnPageFinished(view, url);
		}

		public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
		{
			// Pages with a file: URL do not show the spinner, although OnPageFinished still
			// dismisses it.
			if (!url.StartsWith("file:", StringComparison.Ordinal))
				PageLoadStarted(view);

			base.OnPageStarted(view, url, favicon);
		}

        public void PageLoadStarted(Android.Webkit.WebView view)
		{
			// Skipped when the hosting activity is finishing.
			if (mSpinner != null && view != null && !(((Android.Views.View)view).Context as Activity).IsFinishing)
			{
				mSpinner.Show();
			}
		}

        public void PageLoadCompleted(Android.Webkit.WebView view)
		{
			if (mSpinner != null && view != null && !(((Android.Views.View)view).Context as Activity).IsFinishing)
			{
				mSpinner.Dismiss();
			}
		}
	}
}
