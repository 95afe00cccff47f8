using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable.Models;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// MIVELIA JobSeeker document services.
    /// Contains methods to get jobseeker resume & cover letter document list,
    /// as well as jobseeker documents itself. 
    /// It also contains operation to upload and delete a jobseeker document.
    /// </summary>
    public class JobSeekerDocumentService : IJobSeekerDocumentService
    {
        IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();

        /// <summary>
        /// Gets a jobseeker resume and cover letter list.
        /// </summary>
        /// <param name="ct">Ct.</param>
        public async Task<ResumeAndCoverLetter> GetResumeAndCoverLetterListAsync(CancellationToken ct)
        {            
            return await _webServiceClient.GetAsync<ResumeAndCoverLetter>(_webServiceClient.BaseServiceUriString + "ResumesAndCoverLetter/", ct);
        }

        /// <summary>
        /// Gets a single jobseeker document from current jobseeker profile.
        /// </summary>
        /// <returns>The jobseeker document.</returns>
        /// <param name="tempFileName">Temp path + filename.</param>
        /// <param name="jobseekerDocumentId">Jobseeker document identifier.</param>
        public async Task<DownloadFile> GetJobseekerDocument(string tempFileName, int jobseekerDocumentId)
        {          
            // Errors are shown during the download, then the caller's setting is restored. If the
            // download throws, the restore is skipped.
            var originalSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            var result = await _webServiceClient.GetFileAndReturnMetadataAsync(tempFileName, $"{_webServiceClient.BaseServiceUriString}ResumesAndCoverLetter/JobseekerDocument?jobseekerDocumentId={jobseekerDocumentId}");

            _webServiceClient.ShowErrorMsg = originalSetting;

            return result;
        }

        /// <summary>
        /// Gets a single candidate document.
        /// </summary>
        /// <param name="tempFileName">Temp file name.</param>
        /// <param name="candidateDocumentId">Candidate document identifier.</param>
        public async Task<DownloadFile> GetCandidateDocument(string tempFileName, long candidateDocumentId)
        {
            var originalSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            var result = await _webServiceClient.GetFileAndReturnMetadataAsync(tempFileName, $"{_webServiceClient.BaseServiceUriString}ResumesAndCoverLetter/CandidateDocument?candidateDocumentId={candidateDocumentId}");

            _webServiceClient.ShowErrorMsg = originalSetting;

            return result;
        }

        /// <summary>
        /// Uploads the jobseeker document to the current jobseeker profile.
        /// </summary>
        /// <param name="document">Document.</param>
        public async Task<int> UploadJobseekerDocument(JobSeekerDocument document)
        {
            Log.Verbose("JobSeekerDocumentService.UploadDocument");

            var originalSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;            

            // The document is posted as BSON, not JSON. The returned int is the new document's id.
            int documentId = await _webServiceClient.PostBsonAsync<JobSeekerDocument, int>(
                _webServiceClient.BaseServiceUriString + "ResumesAndCoverLetter/", document);

            _webServiceClient.ShowErrorMsg = originalSetting;

            return documentId;
        }

        /// <summary>
        /// Deletes the jobseeker document from the current jobseeker profile.
        /// </summary>
        /// <param name="documentId">Document identifier.</param>
        public async Task<bool> DeleteJobseekerDocument(int documentId)
        {                        
            Log.Verbose("JobSeekerDocumentService.DeleteDocument");
            return await _webServiceClient.DeleteAsync<bool>($"{_webServiceClient.BaseServiceUriString}ResumesAndCoverLetter/?documentId={documentId}");
        }
    }
}
