/*
 * Groups a list of job search effort periods with a list of points effort periods.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobSeekerEffortsWithHistory
    {
        public List<JobSearchEffortv2> JobSearchEfforts { get; set; }
        public List<PointsEffort> PointsEfforts { get; set; }
    }
}
