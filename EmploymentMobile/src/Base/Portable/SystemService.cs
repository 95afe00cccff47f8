/*
 * Fetches the client version check, the menu links, the news list and single news pages from the
 * back end, each as one inherited Get call on a relative path carrying its arguments.
 */
using System.Threading.Tasks;
using Employment.Mobile.SystemPortable.Models;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Version check, menu data and news pages from the back end.
    /// </summary>
    public class SystemService : BaseService, ISystemService
    {
        public async Task<ClientVersionModel> CheckClientVersion(string app, ClientOperatingSystem os, string version)
        {
            // The os enum goes into the query as its ToString text.
            return await Get<ClientVersionModel>($"System/ClientVersion?app={app}&os={os}&version={version}");
        }

        public async Task<CmsPageList> GetNews(string app)
        {
            return await Get<CmsPageList>($"v1/news?app={app}");
        }

        public async Task<CmsPageModel> GetNewsPage(int pageId)
        {
            return await Get<CmsPageModel>($"v1/news/{pageId}");
        }

        public async Task<LinkItem[]> GetMenuData(string app, ClientOperatingSystem os, string version)
        {
            return await Get<LinkItem[]>($"System/Menu?app={app}&os={os}&version={version}");
        }
    }
}
