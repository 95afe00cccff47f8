/*
 * Declares async points operations: reading efforts for the current or a given period, and
 * managing activation tasks, job interviews, commenced jobs, work, paid work reports,
 * declarations, evidence documents and information banners. The CreateOrUpdate methods for
 * interviews, commenced jobs and work return their model type, while the one for paid work reports
 * returns a bool. Deletes by id return the entity type, except DeleteActivationTask, which returns
 * a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IPointsService
    {
        Task<List<PointsEffort>> GetPointsEfforts();

        Task<JobSeekerEffortsWithHistory> GetJobSeeekerEffortsWithHistory();

        Task<PointsEffort> GetCurrentPointsEffort();

        Task<PointsEffort> GetEffortForPeriod(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Takes the point period's id, so a period must be known before its tasks can be listed.
        /// </summary>
        Task<List<TaskPointValue>> GetAvailableActivationTasks(long pointPeriodId);

        Task<JobInterview> CreateOrUpdateJobInterview(JobInterview jobInterview);

        Task<JobInterview> DeleteJobInterview(long jobInterviewId);

        Task<ActivationTask> GetActivationTask(long pointPeriodId, long activationTaskId);

        Task<CommencedJob> CreateOrUpdateCommencedJob(CommencedJob commencedJob);

        Task<CommencedJob> DeleteCommencedJob(long commencedJobId);

        Task<bool> CreateCareerProfileUpdate(bool acceptedDeclaration);

        Task<ReEngagementDeclaration> GetReEngagementDeclaration();

        Task<bool> CreateReEngagementDeclaration(ReEngagementDeclaration reEngagementDeclaration);

        /// <summary>
        /// Looks up evidence by the work id together with a Guid reference.
        /// </summary>
        Task<FileItem> GetEvidenceDocument(long workId, Guid evidenceReference);

        Task<List<string>> GetPaidWorkEmployers();

        Task<bool> CreateOrUpdatePaidWorkReport(PaidWorkReport paidWorkReport);

        Task<Work> CreateOrUpdateWork(Work paidWork);

        Task<Work> DeleteWork(long paidWorkId);

        Task<bool> DeletePaidWorkReport(PaidWorkReport paidWorkReport);

        /// <summary>
        /// Takes only the period's start date, unlike GetEffortForPeriod, which needs both ends.
        /// </summary>
        Task<string> GetPointsBreakdown(DateTime periodStartDate);

        Task<PointsInformationBanner> GetInformationBanner(string pointsInformationBanner);

        Task<bool> CreateActivationTask(ActivationTask activationTask);

        Task<bool> DeleteActivationTask(long activationTaskId);
    }
}
