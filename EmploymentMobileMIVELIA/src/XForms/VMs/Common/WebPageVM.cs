/*
 * Backs a web-view screen whose content is either a URL string or inline HTML. Setting Source or
 * HtmlWebViewSource also sets WebSource, so whichever was assigned and changed last is the content
 * shown. WebViewNavigating checks each navigation in a fixed order. It either lets it load, closes
 * the page or popup, opens an in-app view for view: links, or sends the URL to the device.
 * Disappearing broadcasts a dismissal message.
 */
using System;
using System.Threading.Tasks;
using Serilog;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Rg.Plugins.Popup.Services;
using Utilities = Employment.Mobile.Base.Portable.Helpers.Utilities;
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class WebPageVM : BaseViewModel
    {
        public string NavigatedToUrl { get; set; } // used to track URLs that have been navigated to.

        private object _webSource;
        public object WebSource
        {
            get { return _webSource; }
            set { SetProperty(ref _webSource, value); }
        }

        private string _source;
        public string Source
        {
            get { return _source;  }
            set 
            {
                if (SetProperty(ref _source, value))
                {
                    // Only runs when the value actually changed, so assigning the same URL again
                    // does not replace HTML content set later.
                    WebSource = Source;
                }
            }
        }

        private HtmlWebViewSource _htmlWebViewSource;
        public HtmlWebViewSource HtmlWebViewSource
        {
            get { return _htmlWebViewSource; }
            set 
            {
                // The HTML is rewritten before the equality check, so the stored source always
                // holds the replaced markup.
                value.Html = HtmlHelper.PerformKnownUrlReplacements(value.Html);

                if (SetProperty(ref _htmlWebViewSource, value))
                    WebSource = HtmlWebViewSource;
            }
        }

        /// <summary>
        /// Default size of the modal in units the view uses; bindable so it can be changed.
        /// </summary>
        private int _modalWidth = 360;
        public int ModalWidth
        {
            get { return _modalWidth; }
            set { SetProperty(ref _modalWidth, value); }
        }

        private int _modalHeight = 600;
        public int ModalHeight
        {
            get { return _modalHeight; }
            set { SetProperty(ref _modalHeight, value); }
        }

        public override async Task OnDisappearing()
        {
            // Broadcast on every disappearance, whether it was caused by a dismiss link or not.
            MessagingCenter.Send(this, "WebView.Dismissed");
        }

        /// <summary>
        /// Branch order matters: same-host links are allowed before any dismiss or view check is
        /// made. An empty URL is ignored and leaves NavigatedToUrl unchanged.
        /// </summary>
        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url))
            {
                NavigatedToUrl = e.Url;

                var uri = new Uri(e.Url);
                // When the content is a URL string that contains the target's host, for example a
                // page and a link on the same host, the navigation is only tracked and loads
                // inside the web view because Cancel stays false.
                if ((WebSource as string) != null
                    && !string.IsNullOrEmpty(uri.Host)
                    && (WebSource as string).Contains(uri.Host))
                {
                    Log.Verbose("WebPageVM.WebViewNavigating: Opening external Url:" + e.Url);
                    _trackService.TrackEvent("WebView navigating externally", new System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "screen", nameof(WebPageVM) },
                        { "url", e.Url }
                    });
                }
                else if (e.Url.EndsWith(Constants.GenericWebPageDismiss, StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true; // need to set cancel so we don't load this url.
                    Log.Verbose("WebPageVM.WebViewNavigating: Dismissing webview");
                    _trackService.TrackEvent("WebView Dismiss Click");
                    // Closes the whole page; the popup branch below instead pops the top popup.
                    _navigateToScreen.GoBack();
                }
                else if (e.Url.EndsWith(Constants.GenericPopupDismiss, StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true; // need to set cancel so we don't load this url.
                    Log.Verbose("WebPageVM.WebViewNavigating: Dismissing popup webview");
                    _trackService.TrackEvent("WebView Popup Dismiss Click");
                    // The pop is started but not awaited, so this handler returns straight away.
                    PopupNavigation.Instance.PopAsync();
                }
                else if (uri.Scheme.Equals("view", StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true; // need to set cancel so we don't load this url.
                    Log.Verbose("WebPageVM.WebViewNavigating: Opening view:" + e.Url);
                    var link = new LinkItem
                    {
                        Name = MenuService.GetLinkName(uri.AbsoluteUri),
                        Data = string.IsNullOrEmpty(uri.Query) ? null : uri.Query.Substring(1)
                    };
                    _navigateToScreen.StartView(link);
                }
                else if (!e.Url.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true; // need to set cancel so we don't load this url.
                    Utilities.OpenUrlOnDevice(e.Url, nameof(WebPageVM), "External_Link", null);
                    MessagingCenter.Send(this, "WebView.NavigatingToUrl");
                }
            }
        }
    }
}
