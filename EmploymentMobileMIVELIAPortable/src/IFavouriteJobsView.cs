/*
 * Shows favourite Job items or a message, and opens details by a numeric job ID rather than by a
 * Job.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteJobsView : IBaseView
    {
        string Message { set; }
        List<Job> Jobs { set; }
        void NavigateToJobDetailsView(long jobID);

    }
}
