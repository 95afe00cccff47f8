using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Platform hooks for the ADAL flow: clearing session cookies and supplying the platform
    /// parameters its web view needs.
    /// </summary>
    public interface IAdalPlatformSupport
    {
        void ClearSessionCookies();

        /// <summary>
        /// This is required for non-interactive auth to display web view
        /// </summary>
        IPlatformParameters Context { get; }
    }
}
