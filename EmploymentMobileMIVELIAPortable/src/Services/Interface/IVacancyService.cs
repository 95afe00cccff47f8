using System.Collections.Generic;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    /// <summary>
    /// Vacancy search, details, favourites and job outlook data.
    /// </summary>
    public interface IVacancyService
    {
        /// <summary>
        /// Returns at most two jobs unless maxResults is given.
        /// </summary>
        Task<List<VacancySearchModel>> GetJobsOfInterest(int maxResults = 2);

        Task<VacancySearchResult> SearchVacancies(VacancySearchCriteria vacancySearchCriteria);

        /// <summary>
        /// Gets a particular vacancy information
        /// </summary>
        /// <returns>Vacancy information with selection question if there is any</returns>
        Task<VacancyResult> GetVacancy(long vacancyId, string vacancyContext = "");

        Task<List<JobHistory>> GetFavouriteJobs();

        Task<bool> FavouriteJob(long vacancyId);

        Task<bool> DeleteFavouriteJob(long vacancyId);

        /// <summary>
        /// Records that a vacancy was viewed; nothing is returned.
        /// </summary>
        Task LogVacancyView(long vacancyId);

        Task<JobDetails> GetJob(long id);

        /// <summary>
        /// Runs without a network call and returns an image reference for the vacancy.
        /// </summary>
        string ImageForVacancy(VacancyModel vacancyModel);

        /// <summary>
        /// Returns the logo as text, for example a path or location.
        /// </summary>
        Task<string> DownloadEmployLogo(Models.Job.Job job);

        /// <summary>
        /// Searches for any jobs, vacancy, delegated or ExternalJobBoard from ESV.
        /// </summary>
        /// <param name="jsc">Job Search Criteria</param>
        /// <returns>List of JobMaster undifferentiated by job type.</returns>
        Task<JobList> SearchJobs(JobSearchCriteria jsc);

        Task<GenericList> GetGenericJobsListModel(VacancySearchCriteria vacancySearchCriteria);

        /// <summary>
        /// Occupation indicators are keyed by ANZSCO code.
        /// </summary>
        Task<OccupationIndicators> GetOccupationIndicators(string anzscoCode);

        Task<GenericList> GetGenericJobFavouritesListModel();

        /// <summary>
        /// Appends vacancy results to an existing list model, for example the next page.
        /// </summary>
        Task<GenericList> GetVacanciesAsGenericListItems(GenericList genericList, VacancySearchCriteria vacancySearchCriteria);
    }
}
