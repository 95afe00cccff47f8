using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class MiveliaAuthenticationController : IAuthenticationExtended
    {
        /// <summary>
        /// Static, so the role from the last validation is shared by all instances and stays until
        /// the next validation.
        /// </summary>
        public static string UserRole { get; private set; } = string.Empty; // JSR/JSP
        public static JobSeekerProfileType JobSeekerProfile { get; private set; }

        /// <summary>
        /// The "role" claim wins when both role claims are present. Only the exact, case-sensitive
        /// values JSR and JSP pass. UserRole and JobSeekerProfile are set before the throw, so
        /// after a rejection they hold the rejected role and None.
        /// </summary>
        public void ValidateAuthorizationClaimSet(Dictionary<string, string> claimSet)
        {
            bool validAuthorization = false;

            if (claimSet.ContainsKey("role"))
            {
                UserRole = claimSet["role"];
            }
            else if (claimSet.ContainsKey("http://renneza.gov.au/es/2011/03/claims/generalrole"))
            {
                UserRole = claimSet["http://renneza.gov.au/es/2011/03/claims/generalrole"];
            }
            else
            {
                UserRole = string.Empty;
            }

            switch (UserRole)
            {
                case "JSR":
                    JobSeekerProfile = JobSeekerProfileType.Private;
                    validAuthorization = true;
                    break;

                case "JSP":
                    JobSeekerProfile = JobSeekerProfileType.Public;
                    validAuthorization = true;
                    break;

                default:
                    JobSeekerProfile = JobSeekerProfileType.None;
                    break;
            }

            if (!validAuthorization)
            {
                throw new AuthenticationException("Login user role is invalid.");
            }
        }

        public void AuthenticationCompleted(IAuthenticatedBaseView authenticatedView, AuthenticationResult result)
        {
            // A partner-callback result is turned into an error, and nothing below runs for it.
            if (result == AuthenticationResult.IntegrationPartnerCallbackContext)
            {
                throw new AuthenticationException("Please go to Australian JobSearch website to link your MyGov username to your Jobseeker Profile.");
            }
            else if (result == AuthenticationResult.OK)
            {
                IAppSettingsService settingsService = ServiceFactory.Resolve<IAppSettingsService>();
                // An empty stored id means there was no earlier user. On a first login nothing is
                // cleared, and the id is simply stored.
                string cached = settingsService.Get("UserUniqueId");
                string current = AuthenticationController.AuthenticationToken.ClaimSet.UniqueId;

                // delete cached data if the current login user is not the same as cached data
                if (!string.IsNullOrEmpty(cached) && cached != current)
                {
                    //Clear cached jobseeker, clear cached account activity settings (e.g. was a home-screen account activity card dismissed?), clear cached appointments (e.g. was that home-screen "appointment today" card dismissed?), etc.
                    //But these things should not be cleared *before* we actually log in successfully, so we put the below cleanups here in "Success"

                    ServiceFactory.Resolve<IJobSeekerService>().ClearCache();

                    settingsService.Delete("UserAccountCalendar");
                    ServiceFactory.Resolve<AppointmentDAL>().DeleteAll<Appointment>();
                }

                // Writes only on a first login or a user change. When the same user logs in again,
                // the stored value is left as is.
                if (string.IsNullOrEmpty(cached) || cached != current)
                {
                    settingsService.Set("UserUniqueId", current);
                }

                // Runs without being awaited. Login finishes without waiting for it, and this
                // method never observes its exceptions.
                _ = Task.Run(ServiceFactory.Resolve<IJobseekerLastLogonService>().UpdateLastLogonDate);
            }
        }
    }
}
