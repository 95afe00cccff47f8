/*
 * Turns CMS news pages fetched through the system service into news items and list rows for the
 * app, and works out each item's image and HTML body. GetNewsCmsPages caches the page list for ten
 * minutes under one fixed key. GetNewsItems splits each page title into an image name and a
 * display title, then tries to download the image straight away. GetNewsGenericListModel wraps the
 * items as a sortable list whose rows carry the item as user data. Image lookups fall back from
 * held bytes to a local file path, then a download, then the bundled default image name, while
 * DownloadNewsContent separately fetches a page body and renders it into an HTML template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Models;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    /// <inheritdoc />
    public class NewsService : INewsService
    {
        /// <summary>
        /// Each dependency is resolved from the service factory on every access rather than stored,
        /// so whatever registration is current at call time is used.
        /// </summary>
        private IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        private ISystemService _systemService => ServiceFactory.Resolve<ISystemService>();
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        private FileService _fileService => ServiceFactory.Resolve<FileService>();

        /// <inheritdoc />
        public async Task<GenericList> GetNewsGenericListModel() => new GenericList
        {
            Title = "News",
            Description = string.Empty,
            CanSort = true,
            Items = await GetNewsForGenericList(),
            HasSeperator = true,
            SeperatorColor = "#7E7E7E",
            CellStyle = "SimpleListViewStyle"
        };

        /// <inheritdoc />
        public async Task<object> GetNewsImageObject(NewsItem newsItem)
        {
            object imageSource = null;

            // Order of preference is bytes already held, then a stored file path other than the
            // default image, then a fresh download from ImageURL; the default path is skipped here
            // so it is returned below as a name instead of being read as a file.
            if (newsItem.ImageFileByteArray?.Length > 0)
                imageSource = newsItem.ImageFileByteArray;
            else if (!string.IsNullOrEmpty(newsItem.ImageFilePath) && !newsItem.ImageFilePath.Equals("Employment.Mobile.MIVELIA.Portable.Files.images.news_default.jpg"))
                imageSource = _fileService.GetFileAsBytes(newsItem.ImageFilePath);
            else if (!string.IsNullOrEmpty(newsItem.ImageURL))
                if (await DownloadImage(newsItem))
                    imageSource = newsItem.ImageFileByteArray;

            // The result is either a byte array or the default image name string, so callers must
            // handle both types; a download that fails or yields no bytes also ends up here.
            if (imageSource == null)
                imageSource = "Employment.Mobile.MIVELIA.Portable.Files.images.news_default.jpg";

            return imageSource;
        }


        /// <inheritdoc />
        public async Task<List<NewsItem>> GetNewsItems(string app)
        {
            var newsItems = new List<NewsItem>();
            var newsCmsPages = await GetNewsCmsPages(app);

            if (newsCmsPages != null)
                foreach (var page in newsCmsPages)
                {
                    if (page == null)
                        continue;

                    // The bracketed image name from the title is appended to the news endpoint's
                    // image query; for example, if the extracted name is flood.jpg the URL ends in
                    // v1/news?image=flood.jpg.
                    var imageDirectory = AppMetaData.Current.BaseServiceUri + "v1/news?image=";
                    var title = page.Title;
                    var extrackFileName = ExtractFileName(title);
                    // Index 1 is the title with the bracketed image name removed, passed for both
                    // title arguments; the body text starts empty and is filled later by
                    // DownloadNewsContent.
                    var newsItem = new NewsItem(extrackFileName[1], extrackFileName[1], string.Empty)
                    {
                        ImageURL = imageDirectory + extrackFileName[0],
                        DateCreated = page.LiveDate,
                        ExpiryDate = page.ExpiresDate,
                        PageID = page.PageId
                    };

                    // With no image name in the title, or when the download fails, the item is
                    // switched to the default image path and its URL cleared, so later calls to
                    // GetNewsImageObject do not retry the download.
                    if (string.IsNullOrEmpty(extrackFileName[0]) || !await DownloadImage(newsItem))
                        SetDefaultImage(newsItem);

                    newsItems.Add(newsItem);
                }

            return newsItems;
        }

        /// <inheritdoc />
        public async Task<List<CmsPage>> GetNewsCmsPages(string newsItemKey)
        {
            var newsArticles = _cacheProvider.Get<List<CmsPage>>("NewsArticles", Base.Portable.Models.CacheClassification.ClientVariable);

            // The cache key does not include newsItemKey, so within the ten-minute window every
            // caller gets the list cached by the first request, whatever key it passes.
            if (!_cacheProvider.IsCached("NewsArticles", Base.Portable.Models.CacheClassification.ClientVariable))
            {
                var cmsPageList = await _systemService.GetNews(newsItemKey);
                if (cmsPageList != null)
                {
                    // Pages are ordered newest LiveDate first before they are cached.
                    newsArticles = cmsPageList.NewsList.OrderByDescending(c => c.LiveDate).ToList();
                    // Cache for 10 minutes
                    _cacheProvider.Set("NewsArticles", newsArticles, _cacheProvider.TenMinutes, Base.Portable.Models.CacheClassification.ClientVariable);
                }
            }

            // The list is read back from the cache rather than taken from the local variable, so
            // when the service returns null the result is whatever the cache holds for the key.
            return _cacheProvider.Get<List<CmsPage>>("NewsArticles", Base.Portable.Models.CacheClassification.ClientVariable);
        }

        /// <inheritdoc />
        public async Task<CmsPageContent> GetNewsPageById(int pageId) => (await _systemService.GetNewsPage(pageId))?.Page;

        /// <inheritdoc />
        public async Task<bool> DownloadImage(NewsItem newsItem)
        {
            if (!string.IsNullOrEmpty(newsItem.ImageURL))
            {
                // The previous ShowErrorMsg value is saved so the finally block can restore it
                // whether the download succeeds, finds no file or throws.
                var originalShowError = _webServiceClient.ShowErrorMsg;
                try
                {
                    _webServiceClient.ShowErrorMsg = false;
                    // The file name part of the URL is passed as the name and the full URL as the
                    // source; the returned metadata's FullFileName and Exists decide whether any
                    // bytes are read.
                    var file = await _webServiceClient.GetFileAndReturnMetadataAsync(Path.GetFileName(newsItem.ImageURL), newsItem.ImageURL);

                    if (!string.IsNullOrEmpty(file?.FullFileName) && file.Exists)
                    {
                        newsItem.ImageFileByteArray = _fileService.GetFileAsBytes(file.FullFileName);
                        // Success means a non-empty byte array, so an existing but empty file
                        // still returns false.
                        return newsItem.ImageFileByteArray?.Length > 0;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "NewsItem.DownloadImage: Exception caught loading News Image " + newsItem.ImageURL);
                    // After an exception the item is reset to the default image and the method
                    // falls through to return false.
                    SetDefaultImage(newsItem);
                }
                finally
                {
                    _webServiceClient.ShowErrorMsg = originalShowError;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public async Task<bool> DownloadNewsContent(NewsItem newsItem)
        {
            // The page id was copied from the CMS page list when GetNewsItems built the item.
            var newsContent = await GetNewsPageById(newsItem.PageID);

            if (newsContent != null)
            {
                newsItem.ClickThroughText = newsContent.Html1;
                // HtmlContent must be built after ClickThroughText is set, because the template's
                // Description slot is filled from it.
                newsItem.HtmlContent = GenerateHtml(newsItem);
                return true;
            }

            return false;
        }

        // private methods
        private async Task<List<GenericListItem>> GetNewsForGenericList()
        {
            // Each item's image download was already tried inside GetNewsItems, so
            // GetNewsImageObject below usually finds either held bytes or the default path.
            var newsItems = await GetNewsItems("jobseekerapp");
            var items = new List<GenericListItem>();

            if (newsItems != null && newsItems.Any())
                foreach (var newsItem in newsItems)
                    items.Add(new GenericListItem
                    {
                        Image = await GetNewsImageObject(newsItem),
                        Title = newsItem.ClickThroughTitle,
                        TitleColor = "#191919",
                        UserData = newsItem,
                        UserDataType = typeof(NewsItem)
                    });

            return items;
        }

        private string[] ExtractFileName(string title)
        {
            var imageName = string.Empty;
            // Both brackets must appear for an image name to be taken; otherwise the name is empty
            // and the title passes through unchanged, so "Jobs fair" gives ["", "Jobs fair"].
            if (title.Contains("[") && title.Contains("]"))
            {
                imageName = Utilities.GetSubstringByString("[", "]", title.Trim());
                // The extracted text is removed from the title and the then-empty "[]" pair is
                // stripped, so "[a.jpg]Jobs fair" yields "Jobs fair" when the extracted text is
                // "a.jpg"; the title is not trimmed, so a space after the bracket would stay.
                title = title.Replace(imageName, string.Empty).Replace("[]", string.Empty);
            }

            return new[] { imageName, title };
        }

        /// <summary>
        /// Fills three placeholders in turn: Title from ClickThroughTitle, LiveDate with an empty
        /// string, and Description with the CMS HTML body; the stylesheet link is relative, so it
        /// resolves against the base location the page is shown from.
        /// </summary>
        private string GenerateHtml(NewsItem newsItem) =>
                HtmlHelper.ReplaceTemplateWithValue(
                    HtmlHelper.ReplaceTemplateWithValue(
                        HtmlHelper.ReplaceTemplateWithValue(
                            @"<html>
    <head>
        <meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>
        <link href='styles/mobile.css' rel='stylesheet' type='text/css' />
    </head>
    <body>
        <h1>{Title}</h1>
        <h2 id='LiveDate'>{LiveDate}</h2>
        <div id='Description'>{Description}</div>
        <br/>
        <br/>
        <br/>
        <br/>
    </body>
</html>",
                            "Title", newsItem.ClickThroughTitle
                        ), "LiveDate", string.Empty), "Description", newsItem.ClickThroughText);

        /// <summary>
        /// Clearing ImageURL as well as setting the path makes GetNewsImageObject and DownloadImage
        /// skip any further download for this item.
        /// </summary>
        private void SetDefaultImage(NewsItem newsItem)
        {
            newsItem.ImageFilePath = "Employment.Mobile.MIVELIA.Portable.Files.images.news_default.jpg";
            newsItem.ImageURL = null;
        }
    }
}
