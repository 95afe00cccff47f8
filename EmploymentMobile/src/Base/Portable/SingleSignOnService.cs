using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models.SingleSignOn;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Asks the back end for a signed-in redirect to a website destination; only available while
    /// the user is signed in.
    /// </summary>
    public class SingleSignOnService : BaseService, ISingleSignOnService
    {
        public bool IsSingleSignOnAvailable => AuthenticationController.IsAuthenticated;

        public async Task<Uri> GetSingleSignOnRedirectForDestination(Uri destinationUri)
        {
            var response = await Post<Request, Response>("SingleSignOn", new Request(destinationUri));
            return response?.redirectUrl;
        }
    }
}
