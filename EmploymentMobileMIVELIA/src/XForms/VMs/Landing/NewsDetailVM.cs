/*
 * Drives a news article detail screen. Init needs NewsItem to be set first. Behind a progress
 * indicator, it fills the title, image and HTML body from the news service and downloads the body
 * when it is missing. It then records the item as a favourite, flags it as viewed and sends a
 * tracking event. Image height comes from the image source and a width derived from the page size,
 * and ImageChanged reruns when either changes, so the image and the page size can arrive in either
 * order. WebViewNavigating keeps file links inside the web view and hands other links to the
 * device.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Landing
{
    public class NewsDetailVM : BaseViewModel
    {
        #region IoC
        private INewsService _newsService => IoC.ServiceFactory.Resolve<INewsService>();
        private IFavouriteService _favouriteService => IoC.ServiceFactory.Resolve<IFavouriteService>();
        #endregion

        #region Properties
        /// <summary>
        /// When this is null, Init does nothing at all, including showing progress.
        /// </summary>
        public NewsItem NewsItem { get; set; }
        /// <summary>
        /// Copied into every HtmlWebViewSource built here, so relative links in the article HTML
        /// resolve against it.
        /// </summary>
        public string BaseUrl { get; set; }
        public Image NewsImage { get; set; }
        private object _imageSource;
        private HtmlWebViewSource _content;

        public object ImageSource
        {
            get => _imageSource;
            set
            {
                // The height is recomputed only when SetProperty reports a change, so assigning
                // the same source again does no work.
                if (SetProperty(ref _imageSource, value))
                {
                    ImageChanged();
                }
            }
        }

        /// <summary>
        /// -1 means the page width is not known yet; ImageChanged skips the height calculation
        /// while the width is not positive.
        /// </summary>
        private double _imageWidth = -1;

        public double ImageWidth
        {
            get => _imageWidth;
            set => SetProperty(ref _imageWidth, value);
        }

        /// <summary>
        /// Stays -1 until a height can be computed; http URLs and source types other than byte[] or
        /// string never replace it.
        /// </summary>
        private double _imageHeight = -1;

        public double ImageHeight
        {
            get => _imageHeight;
            set => SetProperty(ref _imageHeight, value);
        }

        public HtmlWebViewSource Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        #endregion

        #region Constructors
        public NewsDetailVM()
        {
            //only used for Xamarin designer
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                // BaseUrl is still null at this point, so the designer HTML has no base for
                // relative links.
                Title = Utilities.RandomWords(4, 10);
                ImageSource = Utilities.RandomResourceImage();
                Content = new HtmlWebViewSource { Html = Utilities.GenerateHtml(2, true), BaseUrl = BaseUrl };
            }
        }
        #endregion

        #region Overrides
        public override async Task Init()
        {
            if (NewsItem != null)
            {
                _messageService.ShowProgress("Loading");
                try
                {
                    Title = NewsItem.Blurb;
                    ImageSource = await _newsService.GetNewsImageObject(NewsItem);
                    // A download is attempted only when no HTML is held yet and PageID is
                    // positive; an item with PageID 0 or below keeps its empty body.
                    if (string.IsNullOrEmpty(NewsItem.HtmlContent) && NewsItem.PageID > 0)
                    {
                        await _newsService.DownloadNewsContent(NewsItem);
                    }
                    // HtmlContent is checked again after the download, so Content is replaced only
                    // when HTML is actually present; otherwise the previous Content stays.
                    if (!string.IsNullOrEmpty(NewsItem.HtmlContent))
                    {
                        Content = new HtmlWebViewSource
                        {
                            Html = HtmlHelper.PerformKnownUrlReplacements(NewsItem.HtmlContent),
                            BaseUrl = BaseUrl
                        };
                    }
                    // Stores the item through the favourite service under the "NV" kind, keyed by
                    // its PageID as text, with the item itself as data.
                    await _favouriteService.AddFavourite("NV", $"{NewsItem.PageID}", string.Empty, NewsItem);
                    NewsItem.Viewed = true; // set the news item view flag to viewed 
                    // Titles over 40 characters are cut to their first 39: a 50-character title
                    // sends 39 characters, a 40-character title is sent whole, and a null title
                    // sends an empty string.
                    _trackService.TrackEvent("View_News_Detail", new System.Collections.Generic.Dictionary<string, string>
                                     {
                                         {"News_Title", Title?.Length > 40 ? Title?.Substring(0, 39): Title ?? string.Empty }
                                     });
                }
                finally
                {
                    // HideProgress runs even if any awaited call above throws, so the progress
                    // indicator is always removed.
                    _messageService.HideProgress();
                }
            }
        }
        #endregion

        #region WebView overrides
        /// <summary>
        /// Open webview hyperlinks in external browser
        /// </summary>
        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            const string fileProtocol = "file:///";

            if (!string.IsNullOrEmpty(e.Url) && !e.Url.ToLowerInvariant().StartsWith(fileProtocol,System.StringComparison.OrdinalIgnoreCase))
            {
                e.Cancel = true;
                Utilities.OpenUrlOnDevice(e.Url, "NewsDetail", "External_Link_News_Article", null);
            }
        }

        public override void OnPageSizeAllocated(double width, double height)
        {
            if (width > 0)
            {
                // The width is reduced by a fraction set by the constant. For example, a
                // multiplier of 4 turns a width of 400 into 400 - 100 = 300. A width of 0 or less
                // leaves the previous value.
                ImageWidth = width - width / MIVELIAConstants.ScreenWidthMultiplierForPartialWidthImages;
            }

            // Called even when the width is not positive; the guard inside ImageChanged then skips
            // the work.
            ImageChanged();
        }

        private void ImageChanged()
        {
            if (ImageSource != null && ImageWidth > 0)
            {
                // Raw image bytes are measured directly to derive a height that keeps the aspect
                // ratio at ImageWidth.
                if (ImageSource is byte[] bytes)
                {
                    ImageHeight = IoC.ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(
                        bytes, ImageWidth);
                }
                else if (ImageSource is string fileUrl
                         && !fileUrl.ToLowerInvariant().StartsWith("http", System.StringComparison.OrdinalIgnoreCase))
                {
                    ImageHeight =
                        IoC.ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(fileUrl,
                            ImageWidth);
                }
            }
        }

        #endregion
    }
}
