/*
 * Asynchronous job seeker operations covering the dashboard, profile, providers, compliance, Epp
 * items, job alerts, applications and documents, with a few synchronous members.
 * CacheDashboardModel, ClearCache and the useCache flags on two getters all deal with cached data,
 * and DashboardCacheUpdateFor is state held on the service itself.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.Base.Portable.Models.Digital;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobSeekerService
    {
        /// <summary>
        /// The property is both readable and writable, so a value set here stays on the service for
        /// later calls.
        /// </summary>
        DashboardCacheUpdateFor DashboardCacheUpdateFor { get; set; }

        void ClearCache();

        Task<CurrentAndAllocatedProviderModel> GetChoiceCurrentAllocationAndServicedBy();

        Task<IList<TransitionProvider>> ListTransitionProviders(string postcode, string empRegion);

        Task<bool> SubmitProviderChoice(UpdateJskTransitionProvider request);

        Task<ComplianceStatus> GetComplianceStatusAsync();

        /// <summary>
        /// Like GetFileEppAsync, takes a temporary file name and returns a DownloadFile.
        /// </summary>
        Task<DownloadFile> GetTransitionPDFAsync(string tempFileName);

        Task<JobseekerProfile> UpdateJobSeekerProfileAsync(JobseekerProfile profile);

        /// <summary>
        /// Deletion takes only an int ID and reports its outcome as a bool.
        /// </summary>
        Task<bool> DeleteSocialProfileAsync(int profileId);

        Task<SocialProfile> CreateSocialProfileAsync(SocialProfile profile);
        Task<SocialProfile> UpdateSocialProfileAsync(SocialProfile profile);

        Task<string> GetComplianceReason(string reasonCode);

        /// <summary>
        /// The CancellationToken comes first here, before the request, unlike the usual trailing
        /// position.
        /// </summary>
        Task<bool> PostApproveEppAsync(System.Threading.CancellationToken ct, Epp request);

        Task<List<Epp>> GetEppListAsync(System.Threading.CancellationToken ct);

        Task<bool> SubmitContactMyProviderAsync(ContactMyProvider request);

        Task SaveJobAlertSettingsAsync(JobAlertSettings request);

        Task<List<ReturnNotification>> GetNotifications();

        Task<DownloadFile> GetFileEppAsync(string tempFileName, Epp item);

        /// <summary>
        /// Online applying returns an int, while ApplyJobEmail returns a nullable bool whose null
        /// is a third outcome.
        /// </summary>
        Task<int> ApplyJobOnline(JobApplyOnline application);

        Task<string> UploadDocumentEvidence(string requestId, DocumentEvidence document);

        Task<JobAlertSettings> GetJobAlertSettingsAsync(System.Threading.CancellationToken ct);

        Task<JobList> ListJobAlertJobs(long alertId);

        Task<bool?> ApplyJobEmail(JobApplyEmail application);

        /// <summary>
        /// The defaults ask for page 1 with 50 entries.
        /// </summary>
        Task<ParticipationHistoryViewModel> GetParticipationHistory(int page = 1, int pageSize = 50);

        Task<ComplianceCharacteristics> GetComplianceCharacteristics();

        Task<ProfileRules> GetProfileRulesAsync(System.Threading.CancellationToken ct);

        Task<bool> UpdateJobSeekerDetailsAsync(JobseekerContactDetails details);

        Task<JobseekerRegistrationDetails> GetJobSeekerRegistrationDetails();

        Task<JobseekerProfile> GetJobseekerProfile();

        Task<JobSeeker.JobSeeker> GetJobSeekerDetails();

        /// <summary>
        /// useCache defaults to true, so callers must pass false to skip cached data;
        /// GetDigitalJobSeekerInfo has the same default.
        /// </summary>
        Task<Dashboard> GetDashboardDataModelAsync(System.Threading.CancellationToken cancellationToken, bool useCache = true);

        Task<List<MyProvider>> GetMyProviders();

        Task<ParticipantInitiatedTransferLimit> GetParticipantInitiatedTransferLimit();

        Task<List<ProviderContract>> GetDESProviderTransferList(string providerKey = "");

        Task<bool> DESProviderTransferTo(ProviderContract providerContract);

        Task<DigitalJobSeekerInfo> GetDigitalJobSeekerInfo(bool useCache = true);

        Task<bool> VolunteerExit(VolunteerExit volunteerExit);

        void CacheDashboardModel(Dashboard model);

        /// <summary>
        /// Synchronous; derives a string from a long job seeker ID.
        /// </summary>
        string GetUserIdHash(long jobSeekerId);
    }
}
