/*
 * Single asynchronous call that updates a last logon date and takes no arguments.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobseekerLastLogonService
    {
        Task UpdateLastLogonDate();
    }
}
