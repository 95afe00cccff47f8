/*
 * Declares async job search effort operations: loading efforts, alone or with their history, and
 * uploading or downloading evidence for applications. It also deletes an application by id, moves
 * an application history to re-engagement, and reads or creates a diversification declaration.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Diversification;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IJobEffortService
    {
        Task<ApplicationHistory> MoveToReEngagement(ApplicationHistory applicationHistory);

        Task<DownloadFile> DownloadEvidence(string fileName, ApplicationHistory applicationHistory);

        Task<bool> DeleteJobApplication(long applicationId);

        Task<JobApplication> UploadEvidence(Evidence evidence);

        Task<List<JobSearchEffortv2>> GetJobsearchEfforts();

        Task<JobSeekerEffortsWithHistory> GetJobSeekerEffortsWithHistory();

        Task<DiversificationDeclaration> GetDiversificationDeclaration();

        Task<DiversificationDeclaration> CreateDiversificationDeclaration(DiversificationDeclaration diversificationDeclaration);
    }
}
