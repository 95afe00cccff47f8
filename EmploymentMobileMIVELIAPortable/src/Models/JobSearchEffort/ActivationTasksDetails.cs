using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// Groups a point period's tasks with the source records that back them. Any list can be null
    /// when the JSON leaves it out.
    /// </summary>
    public class ActivationTasksDetails
    {
        public long JobSeekerId { get; set; }

        /// <summary>
        /// The JSESystem returned type for a unique JSE instance for JobSeeker Engagement
        /// </summary>
        public long PointPeriodId { get; set; }
        /// <summary>
        /// These summary tasks link to the records below through ActivationTaskLinkId and
        /// ReEngagementRequirementId.
        /// </summary>
        public IEnumerable<ActivationTask> ActivationTasks { get; set; }

        #region JobApplications

        public IEnumerable<JobApplication> JobApplications { get; set; }

        #endregion

        #region Local Engagement

        /// <summary>
        /// For service provider created Task
        /// </summary>
        public IEnumerable<CommencedJob> CommencedJobs { get; set; }
        /// <summary>
        /// JobInterviews, PaidWorkReports, JobPlacements and VolunteerWorks may each be null or
        /// empty independently.
        /// </summary>
        public IEnumerable<JobInterview> JobInterviews { get; set; }
        public IEnumerable<PaidWorkReport> PaidWorkReports { get; set; }
        public IEnumerable<JobPlacement> JobPlacements { get; set; }
        public IEnumerable<Work> VolunteerWorks { get; set; }

        #endregion
    }
}
