/*
 * Shows the jobs of one alert or a message, and opens details by a numeric job ID.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobAlertJobsView : IBaseView
    {
        string Message { set; }
        List<Job> Jobs { set; }
        void NavigateToJobDetailsView(long jobID);
    }
}
