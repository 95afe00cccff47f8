using Employment.Mobile.MIVELIA.iOSUI.Shared;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Services
{
    public class PortableInitialisationService : IPortableInitialisationService
    {
        private const string JOBSEEKERS_SSO_REDIRECT_PREFIX = "/jobseekers/";

        public void Initialise()
        {
            SetupLinkRedirects();
        }

        private static void SetupLinkRedirects()
        {
            var linkService = ServiceFactory.Resolve<ILinkTransformService>();
            var ssoService = ServiceFactory.Resolve<ISingleSignOnService>();

            // The lambda captures ssoService, so availability is checked each time a link is
            // transformed, not once at registration; a link transformed before sign-on passes
            // through unchanged.
            linkService.register(item =>
            {
                // If not logged in, bail out: no-op
                if (!ssoService.IsSingleSignOnAvailable) return item;

                if (item.Name == "CareerProfile")
                {
                    // The arguments are serialised with Newtonsoft into a string because LinkItem
                    // carries them in its Data property.
                    var websiteArgs = JsonConvert.SerializeObject(new WebsiteRedirectArgs(
                        "Manage your Profile",
                        "View or update your Profile via the website with one tap. \n\nYou won't need to sign in to the website.",
                        "Go to Profile",
                        new LinkItem("Profile", "sso://jobseekers/careerprofile")
                    ));
                    return new LinkItem("Profile", "WebsiteRedirect") { Data = websiteArgs };
                }

                return item;
            });
        }
    }
}
