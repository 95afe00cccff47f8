/*
 * Loads jobseeker messages and a GenericList form asynchronously, and builds a GenericBanner for
 * one message synchronously.
 */
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Models.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobseekerMessageService
    {
        Task<List<JobseekerMessage>> GetJobseekerMessages();
        Task<GenericList> GetGenericListModel();
        GenericBanner GetGenericBannerModel(JobseekerMessage jobseekerMessage);
    }
}
