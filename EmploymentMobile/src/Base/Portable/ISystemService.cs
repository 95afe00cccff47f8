/*
 * Async contract to check an app's client version per operating system, fetch news or one news
 * page by id, and fetch menu link items.
 */
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Models;

namespace Employment.Mobile.Base.Portable
{
    public interface ISystemService
    {
        Task<ClientVersionModel> CheckClientVersion(string app, ClientOperatingSystem os, string version);

        Task<CmsPageList> GetNews(string app);

        Task<CmsPageModel> GetNewsPage(int pageId);

        Task<LinkItem[]> GetMenuData(string app, ClientOperatingSystem os, string version);
    }
}
