/*
 * A contract for loading news: a generic list model, CMS pages for a news item key, news items for
 * an app, pages by numeric id, and news images.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.Base.Portable.Interface
{
    public interface INewsService
    {
        Task<GenericList> GetNewsGenericListModel();
        Task<List<CmsPage>> GetNewsCmsPages(string newsItemKey);
        Task<List<NewsItem>> GetNewsItems(string app);

        Task<CmsPageContent> GetNewsPageById(int pageId);
        /// <summary>
        /// DownloadNewsContent and DownloadImage report success or failure only as a bool; there is
        /// no error detail.
        /// </summary>
        Task<bool> DownloadNewsContent(NewsItem newsItem);
        Task<bool> DownloadImage(NewsItem newsItem);
        Task<object> GetNewsImageObject(NewsItem newsItem);
    }
}
