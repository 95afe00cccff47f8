/*
 * A contract for connectivity: the connection state, device and mobile network flags, a switch for
 * hiding error messages, and checks of the back end and internet.
 */
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface IConnectivityService
    {
        ConnectionState ConnectionState { get; }

        bool IsDeviceOnline { get; }

        bool HideErrorMsg { get; set; }

        bool IsDeviceConnectedMobileNetwork { get; }

        void SubscribeToPlatformReconnectionAction();

        /// <summary>
        /// forceCheck defaults to false; callers pass true to ask for a fresh back-end check.
        /// </summary>
        Task<bool> IsBackEndAvailable(bool forceCheck = false);

        Task<bool> IsInternetConnected();
    }
}
