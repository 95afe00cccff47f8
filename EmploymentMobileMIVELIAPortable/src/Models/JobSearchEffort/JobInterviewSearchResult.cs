/*
 * Pairs a sequence of job interviews with a total result count.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobInterviewSearchResult
    {
        public IEnumerable<JobInterview> JobInterviews { get; set; }
        public int TotalResults { get; set; }
    }
}
