/*
 * Navigation contract: open a screen for data, get a view model or a page by type, go back, or
 * start the view for a LinkItem.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface INavigateToScreen
    {
        void OpenScreen<T>(T data) where T : new();

        T GetViewModel<T>(string cacheKey = null) where T : new();

        T GetPage<T>() where T : class;

        void GoBack();

        void StartView(LinkItem menuItem);
    }
}
