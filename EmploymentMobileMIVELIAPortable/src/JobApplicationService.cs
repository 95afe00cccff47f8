/*
 * Job application calls that pass relative resource paths to BaseService's Get, Post and Put
 * helpers. Create, insert and update force the shared web client's ShowErrorMsg on for the call
 * and then restore the caller's value. Reengagement figures can be read directly, or behind a
 * progress dialog that only fetches them for private jobseeker profiles.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobApplicationService : BaseService, IJobApplicationService
    {
        /// <summary>
        /// Gets the application questionnaire of a job.
        /// </summary>
        /// <returns></returns>
        public async Task<JobQuestionnaire> GetApplicationQuestions(long jobId)
        {
            return await Get<JobQuestionnaire>($"JobApplicationQuestionnaire?JobId={jobId}");
        }

        /// <summary>
        /// Gets summary of jobs that the jobseeker has applied for.
        /// </summary>
        /// <returns></returns>
        public async Task<ApplicationHistorySummary> GetApplicationHistorySummary()
        {
            return await Get<ApplicationHistorySummary>($"Applications");
        }

        public async Task<System.Collections.Generic.IList<ApplicationHistory>> GetApplicationHistoryList(DateTime startDate, DateTime endDate)
        {
            // Both dates are formatted as yyyy-MM-dd, so any time of day on startDate or endDate
            // is not sent.
            return await Get<System.Collections.Generic.List<ApplicationHistory>>($"Applications?startDate={startDate.ToString("yyyy-MM-dd")}&endDate={endDate.ToString("yyyy-MM-dd")}");
        }

        public async Task<ReEngagement> GetReEngagement(bool includeRequirements = false)
        {
            // The bool is interpolated with bool.ToString, so the query carries "True" or "False".
            return await Get<ReEngagement>($"Applications/reengagementnumbers?includeRequirements={includeRequirements}");
        }

        public async Task<ReEngagement> GetReEngagementAndShowLoading()
        {
            // Captured by the lambda below; it stays null unless the profile check inside the
            // dialog task passes, so callers must handle a null result.
            ReEngagement reEngagement = null;
            await ServiceFactory.Resolve<IMessageService>().ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
            {
                // Only private profiles fetch the figures; for any other profile the dialog still
                // shows but no request is made.
                if (MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private)
                {
                    reEngagement = await Get<ReEngagement>($"Applications/reengagementnumbers?includeRequirements=false");
                }
            });
            return reEngagement;
        }

        public async Task<JobApplication> CreateExternalApplication(ExternalApplication request)
        {
            // Save the shared client's setting so this call can force error messages on and then
            // hand back what the caller had.
            var originalValue = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            var response = await Post<ExternalApplication, JobApplication>($"Applications", request);
            _webServiceClient.ShowErrorMsg = originalValue;

            return response;
        }

        public async Task<JobApplication> InsertExternalApplication(ExternalApplication request, bool addToReEngagement = false)
        {
            var originalValue = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // Same body as CreateExternalApplication, but the addToReEngagement flag is sent in
            // the query string, interpolated as "True" or "False".
            var response = await Post<ExternalApplication, JobApplication>($"Applications/?addToReEngagement={addToReEngagement}", request);
            _webServiceClient.ShowErrorMsg = originalValue;

            return response;
        }

        public async Task<JobApplication> UpdateExternalApplication(ExternalApplication request)
        {
            var originalValue = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // Sent as a PUT to the same Applications path used for creation.
            var response = await Put<ExternalApplication, JobApplication>($"Applications", request);
            _webServiceClient.ShowErrorMsg = originalValue;

            return response;
        }
    }
}
