/*
 * Asynchronous application history, re-engagement data, external application create, insert and
 * update, and application question retrieval.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobApplicationService
    {
        Task<Models.ApplicationHistorySummary> GetApplicationHistorySummary();
        /// <summary>
        /// Both DateTime bounds of the range must be supplied.
        /// </summary>
        Task<IList<ApplicationHistory>> GetApplicationHistoryList(DateTime startDate, DateTime endDate);

        /// <summary>
        /// includeRequirements defaults to false; GetReEngagementAndShowLoading takes no arguments.
        /// </summary>
        Task<Models.ReEngagement.ReEngagement> GetReEngagement(bool includeRequirements = false);
        Task<Models.ReEngagement.ReEngagement> GetReEngagementAndShowLoading();


        Task<Models.JobApplication> CreateExternalApplication(Models.ExternalApplication request);
        /// <summary>
        /// Unlike CreateExternalApplication, this call takes an addToReEngagement flag; all three
        /// external calls return a JobApplication.
        /// </summary>
        Task<Models.JobApplication> InsertExternalApplication(Models.ExternalApplication request, bool addToReEngagement);

        Task<Models.JobApplication> UpdateExternalApplication(Models.ExternalApplication request);
        Task<JobQuestionnaire> GetApplicationQuestions(long jobId);
    }
}
