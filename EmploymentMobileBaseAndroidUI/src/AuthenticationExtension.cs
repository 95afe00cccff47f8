/*
 * Hooks into ADAL login for the Android UI, registered by AdalPlatformSupport's static
 * constructor: claim sets pass unchecked, and a successful login is reported once to the tracking
 * service.
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using System.Collections.Generic;
    using Android.App;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Models;

    public class AuthenticationExtension : IAuthenticationExtended
    {
        /// <summary>
        /// The empty body means no claim set is ever rejected here, whatever it holds.
        /// </summary>
        public void ValidateAuthorizationClaimSet(Dictionary<string, string> claimSet)
        {
        }

        /// <summary>
        /// Only an OK result is tracked; other results do nothing.
        /// </summary>
        public void AuthenticationCompleted(IAuthenticatedBaseView authenticatedView, AuthenticationResult result)
        {
            if (result == AuthenticationResult.OK)
            {
                // The event carries no properties.
                ServiceFactory.Resolve<ITrackService>().TrackEvent("Login Successful", null);
            }
        }
    }
}
