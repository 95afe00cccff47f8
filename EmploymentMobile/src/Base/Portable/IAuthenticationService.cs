/*
 * Contract to close the view, run async creation, log out clearing tokens and reload flyout menus.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public interface IAuthenticationService
    {
        void CloseView(bool animated = false);

        Task OnCreate();

        void LogoutAndClearTokens();

        void ReloadFlyoutMenuItems();
    }
}
