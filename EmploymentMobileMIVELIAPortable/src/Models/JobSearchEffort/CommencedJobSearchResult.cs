/*
 * Pairs a page of commenced jobs with the total result count.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class CommencedJobSearchResult
    {
        public IEnumerable<CommencedJob> CommencedJobs { get; set; }

        public int TotalResults { get; set; }
    }
}
