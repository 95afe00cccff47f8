/*
 * Contract for checking a claim set and receiving an authenticated view's final authentication
 * result.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    public interface IAuthenticationExtended
    {
        void ValidateAuthorizationClaimSet(Dictionary<string, string> claimSet);

        void AuthenticationCompleted(IAuthenticatedBaseView authenticatedView, AuthenticationResult result);
    }
}
