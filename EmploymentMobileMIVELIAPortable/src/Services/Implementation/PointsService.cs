/*
 * Wraps the points endpoints of a remote API as typed async calls, each building a relative
 * "points/..." route and handing it to the Get, Post or Delete helpers inherited from BaseService.
 * Reads use Get and put any parameters in the query string. Creates, updates and most deletes use
 * Post, with the model or id as the body. The class keeps no state of its own, so its methods can
 * be called in any order.
 */
namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Employment.Mobile.MIVELIA.Portable.Models;
    using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
    using Employment.Mobile.MIVELIA.Portable.Services.Interface;
    using Employment.Mobile.Base.Portable;

    public class PointsService : BaseService, IPointsService
    {
        /// <summary>
        /// The null-coalesce turns a null result from Get into an empty list, so callers can
        /// enumerate it without a null check; the other methods here return whatever Get or Post
        /// yields, null included.
        /// </summary>
        public async Task<List<PointsEffort>> GetPointsEfforts()
        {
            return await this.Get<List<PointsEffort>>("points/efforts") ?? new List<PointsEffort>();
        }

        public async Task<JobSeekerEffortsWithHistory> GetJobSeeekerEffortsWithHistory()
        {
            return await this.Get<JobSeekerEffortsWithHistory>($"points/effortsWithHistory");
        }

        public async Task<PointsEffort> GetCurrentPointsEffort()
        {
            return await this.Get<PointsEffort>($"points/currenteffort");
        }

        public async Task<PointsEffort> GetEffortForPeriod(DateTime startDate, DateTime endDate)
        {
            // Both dates are written as yyyy-MM-dd, so any time of day is dropped and the server
            // only ever sees whole days.
            return await this.Get<PointsEffort>($"points/effortfordates?startDate={startDate.ToString("yyyy-MM-dd")}&endDate={endDate.ToString("yyyy-MM-dd")}");
        }

        public async Task<List<TaskPointValue>> GetAvailableActivationTasks(long pointPeriodId)
        {
            return await this.Get<List<TaskPointValue>>($"points/availableactivationtasks?pointPeriodId={pointPeriodId}");
        }

        public async Task<JobInterview> CreateOrUpdateJobInterview(JobInterview jobInterview)
        {
            return await this.Post<JobInterview, JobInterview>($"points/createorupdatejobinterview", jobInterview);
        }

        public async Task<JobInterview> DeleteJobInterview(long jobInterviewId)
        {
            // The id goes both in the query string and in the posted body; DeleteCommencedJob and
            // DeleteWork follow the same pattern.
            return await this.Post<long, JobInterview>($"points/deletejobinterview?jobInterviewId={jobInterviewId}", jobInterviewId);
        }

        public async Task<CommencedJob> CreateOrUpdateCommencedJob(CommencedJob commencedJob)
        {
            return await this.Post<CommencedJob, CommencedJob>($"points/createorupdatecommencedjob", commencedJob);
        }

        public async Task<CommencedJob> DeleteCommencedJob(long commencedJobId)
        {
            return await this.Post<long, CommencedJob>($"points/deletecommencedjob?commencedJobId={commencedJobId}", commencedJobId);
        }

        public async Task<bool> CreateCareerProfileUpdate(bool acceptedDeclaration)
        {
            // The interpolated bool becomes True or False in the query string, and the same value
            // is also sent as the body.
            return await this.Post<bool, bool>($"points/createcareerprofileupdate?acceptedDeclaration={acceptedDeclaration}", acceptedDeclaration);
        }

        public async Task<ActivationTask> GetActivationTask(long pointPeriodId, long activationTaskId)
        {
            return await this.Get<ActivationTask>($"points/activationtask?pointPeriodId={pointPeriodId}&activationTaskId={activationTaskId}");
        }

        public async Task<ReEngagementDeclaration> GetReEngagementDeclaration()
        {
            return await this.Get<ReEngagementDeclaration>($"points/reengagementdeclaration");
        }

        public async Task<bool> CreateReEngagementDeclaration(ReEngagementDeclaration reEngagementDeclaration)
        {
            return await this.Post<ReEngagementDeclaration, bool>($"points/reengagementdeclaration", reEngagementDeclaration);
        }

        public async Task<FileItem> GetEvidenceDocument(long workId, Guid evidenceReference)
        {
            // The Guid is interpolated with its default hyphenated format.
            return await this.Get<FileItem>($"points/workevidencedocument?workId={workId}&evidenceReference={evidenceReference}");
        }

        public async Task<List<string>> GetPaidWorkEmployers()
        {
            return await this.Get<List<string>>($"points/paidworkemployers");
        }

        public async Task<bool> CreateOrUpdatePaidWorkReport(PaidWorkReport paidWorkReport)
        {
            return await this.Post<PaidWorkReport, bool>($"points/createorupdatepaidworkreport", paidWorkReport);
        }

        public async Task<Work> CreateOrUpdateWork(Work work)
        {
            return await this.Post<Work, Work>($"points/createorupdatework", work);
        }

        public async Task<Work> DeleteWork(long workId)
        {
            return await this.Post<long, Work>($"points/deletework?workId={workId}", workId);
        }

        public async Task<bool> DeletePaidWorkReport(PaidWorkReport paidWorkReport)
        {
            // Removal is keyed by the whole report object posted as the body, not by an id.
            return await this.Post<PaidWorkReport, bool>($"points/deletepaidworkreport", paidWorkReport);
        }

        public async Task<string> GetPointsBreakdown(DateTime date)
        {
            // Only the date part is sent, in yyyy-MM-dd form, and the breakdown comes back as a
            // single string rather than a model.
            return await this.Get<string>($"points/pointsbreakdown?date={date.ToString("yyyy-MM-dd")}");
        }

        public async Task<PointsInformationBanner> GetInformationBanner(string pointsInformationBanner)
        {
            // The banner type string is placed into the query exactly as passed in.
            return await this.Get<PointsInformationBanner>($"points/informationbanner?bannerType={pointsInformationBanner}");
        }

        public async Task<bool> CreateActivationTask(ActivationTask activationTask)
        {
            return await this.Post<ActivationTask, bool>($"points/createactivationtask", activationTask);
        }

        public async Task<bool> DeleteActivationTask(long activationTaskId)
        {
            // Unlike the other deletes, this one uses the Delete helper with no body, so the id
            // travels only in the query string.
            return await this.Delete<bool>($"points/deleteactivationtask?activationTaskId={activationTaskId}");
        }
    }
}
