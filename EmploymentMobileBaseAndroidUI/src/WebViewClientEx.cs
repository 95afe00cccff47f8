using Android.Webkit;
using System;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.AndroidUI.WebView;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// WebView client that takes over navigation to known URL schemes and to "view:" links. It
    /// turns each into a LinkItem that is either passed to ViewRaised handlers or opened directly
    /// with StartView. Other schemes load in the WebView as usual. PageFinished fires after cookies
    /// are synced.
    /// </summary>
    public class WebViewClientEx : WebViewClient
    {
        public event EventHandler PageFinished;
        public event EventHandler<LinkEventArgs> ViewRaised;
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            // The base URL is rewritten to "about:blank", which then falls into the "about" branch
            // below.
            if (url == WebViewExtension.BaseUrl)
            {
                url = "about:blank";
            }
            var uri = Android.Net.Uri.Parse(url);
            LinkItem li = null;

            // Scheme comparison is case-sensitive, so a scheme written in upper case is not
            // matched and the WebView loads it itself.
            if (uri.Scheme == "http" || uri.Scheme == "https" ||            // Web URLs
                uri.Scheme == "tel" || uri.Scheme == "mailto" ||            // Basic phone and email commands
                uri.Scheme == "geo" || uri.Scheme == "market" ||            // Behaviours that are handled automatically by the OS
                uri.Scheme == "about")                                      // Known HTML schemes
            {
                li = new LinkItem { Name = HtmlHelper.PerformKnownUrlReplacements(url) };
            }
            else if (uri.Scheme == "view")
            {
                // The link name comes from the full URL, and the query string becomes the link's
                // data.
                li = new LinkItem { Name = MenuService.GetLinkName(url), Data = uri.Query };
            }

            if (li != null)
            {
                // Subscribers take over navigation completely. Only when there are none does the
                // view open the link itself.
                if (ViewRaised != null)
                {
                    var e = new LinkEventArgs { Link = li };
                    ViewRaised(this, e);
                }
                else
                {
                    view.Context.StartView(li);
                }
                // True stops the WebView from loading the URL itself.
                return true;
            }
            return false;
        }
        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            // Flushes cookies to persistent storage before listeners are told the page has
            // finished.
            CookieSyncManager.Instance.Sync();
            if (this.PageFinished != null)
            {
                this.PageFinished(this, new EventArgs());
            }
            base.OnPageFinished(view, url);
        }
    }
}
