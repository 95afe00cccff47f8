using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// A group of paid work entries under one WorkReferenceId.
    /// </summary>
    public class PaidWorkReport
    {
        public long WorkReferenceId { get; set; }

        /// <summary>This will have the ReengagementRequirementId (Task Reference Id) if the PWR is created from a ServiceInitiatedTask.</summary>
        public long? ReEngagementRequirementId { get; set; }

        /// <summary>
        /// For employment service initiated tasks this will be the Create date,
        /// alternatively, Last date and time in (dd/MM/yyyy) format on which, 
        /// the Jobseeker's Paid Work Reports were modified or added. 
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Each Work in the list carries the same WorkReferenceId as this report.
        /// </summary>
        public System.Collections.Generic.List<Work> PaidWorkReports { get; set; }
    }
}
