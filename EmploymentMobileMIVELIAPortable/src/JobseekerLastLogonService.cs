/*
 * Asks the server to record the current user's last logon by sending a PUT with a null string body
 * to jobseeker/updateLastLogon; the returned string is ignored.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobseekerLastLogonService : BaseService, IJobseekerLastLogonService
    {
        /// <summary>
        /// Update the jobseeker (current user) LastLogonDate
        /// </summary>
        public async Task UpdateLastLogonDate()
        {
            await Put<string, string>("jobseeker/updateLastLogon", null);
        }
    }
}
