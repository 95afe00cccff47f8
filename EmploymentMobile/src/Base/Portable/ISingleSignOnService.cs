/*
 * Reports whether single sign-on is available and asynchronously maps a destination URI to a
 * redirect.
 */
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public interface ISingleSignOnService
    {
        bool IsSingleSignOnAvailable { get; }
        Task<Uri> GetSingleSignOnRedirectForDestination(Uri destinationUri);
    }
}
