using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// InitialiseForms runs after the splash view is painted, and InitialiseApplication runs after
    /// the main view has loaded. ReDownloadStartupData retries only downloads that previously
    /// failed.
    /// </summary>
    public interface IAppInitialiserHelper
    {
        LinkItem RedirectView { get; set; }

        /// <summary>
        /// After the main view has been loaded, the app is initialised by calling methods in sequence
        /// </summary>
        void InitialiseApplication();

        /// <summary>
        /// Check and invoke the redirection where required
        /// </summary>
        Task CheckForRedirection();

        /// <summary>
        /// Register with the backend
        /// </summary>
        Task RegisterDeviceWithBackend();

        /// <summary>
        /// Call after the splash view has been painted
        /// </summary>
        void InitialiseForms();

        /// <summary>
        /// Re-download data if previously failed
        /// </summary>
        Task<StartupDataDownloadState> ReDownloadStartupData();
    }
}
