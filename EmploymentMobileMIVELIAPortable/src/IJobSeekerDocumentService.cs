/*
 * Asynchronous document download to a temporary file name, resume and cover letter listing, upload
 * and delete.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobSeekerDocumentService
    {
        /// <summary>
        /// Jobseeker documents use int IDs while candidate documents use long IDs.
        /// </summary>
        Task<DownloadFile> GetJobseekerDocument(string tempFileName, int jobseekerDocumentId);

        Task<DownloadFile> GetCandidateDocument(string tempFileName, long candidateDocumentId);

        /// <summary>
        /// This is the only call here that takes a CancellationToken.
        /// </summary>
        Task<ResumeAndCoverLetter> GetResumeAndCoverLetterListAsync(CancellationToken ct);

        Task<int> UploadJobseekerDocument(JobSeekerDocument document);

        Task<bool> DeleteJobseekerDocument(int documentId);
    }
}
