/*
 * Calls the job search effort endpoints under jobeffort/ through the Get, Post, PostBson, Delete
 * and GetFileAndMetaData helpers inherited from BaseService. Each of these helpers takes a path
 * relative to the service. The methods cover diversification declarations, listing efforts with or
 * without history, and evidence and application actions.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Diversification;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class JobEffortService : BaseService, IJobEffortService
    {
        public async Task<DiversificationDeclaration> GetDiversificationDeclaration()
        {
            return await Get<DiversificationDeclaration>("jobeffort/diversificationdeclaration");
        }

        public async Task<DiversificationDeclaration> CreateDiversificationDeclaration(DiversificationDeclaration diversificationDeclaration)
        {
            return await Post<DiversificationDeclaration, DiversificationDeclaration>("jobeffort/creatediversificationdeclaration", diversificationDeclaration);
        }

        public async Task<List<JobSearchEffortv2>> GetJobsearchEfforts()
        {
            // A null response becomes an empty list, so callers can enumerate the result without a
            // null check; the other methods pass on whatever the helper returns.
            return await Get<List<JobSearchEffortv2>>("jobeffort/jobsearchefforts") ?? new List<JobSearchEffortv2>();
        }

        public async Task<JobSeekerEffortsWithHistory> GetJobSeekerEffortsWithHistory()
        {
            return await Get<JobSeekerEffortsWithHistory>("jobeffort/jobsearcheffortswithhistory");
        }
        public async Task<JobApplication> UploadEvidence(Evidence evidence)
        {
            // Evidence is the only payload sent through PostBson; the other posts use Post.
            return await PostBson<Evidence, JobApplication>("jobeffort/uploadevidence", evidence);
        }
        public async Task<bool> DeleteJobApplication(long applicationId)
        {
            return await Delete<bool>($"jobeffort/deletejobapplication?jobApplicationId={applicationId}");
        }
        public async Task<DownloadFile> DownloadEvidence(string fileName, ApplicationHistory applicationHistory)
        {
            // Both identifiers are read from applicationHistory, so it must not be null; fileName
            // is only handed on to GetFileAndMetaData.
            string requestUri = $"jobeffort/downloadevidence?documentGuid={applicationHistory.DocumentStoreGuid}&applicationHistoryId={applicationHistory.ApplicationID}";
            return await GetFileAndMetaData(fileName, requestUri);
        }
        public async Task<ApplicationHistory> MoveToReEngagement(ApplicationHistory applicationHistory)
        {
            // The application id is carried in the query string and the request body is null; the
            // returned ApplicationHistory comes from the service response.
            return await Post<ApplicationHistory, ApplicationHistory>($"jobeffort/movetoreengagement?applicationId={applicationHistory.ApplicationID}", null);
        }        
    }
}
