using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// This class is used to return the search result of Job Applications model after searching
    /// an application using search filters.
    /// </summary>
    public class JobApplicationsSearchResult
    {
        /// <summary>
        /// Only the current page of applications. It may be null when there are no results.
        /// </summary>
        public IEnumerable<JobApplication> Applications { get; set; }

        /// <summary>
        /// Helper property to display the total search results.
        /// </summary>
        public int TotalResults { get; set; }
    }
}
