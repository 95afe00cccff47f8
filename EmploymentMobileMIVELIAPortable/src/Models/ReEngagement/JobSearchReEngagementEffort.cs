/*
 * One reported job-search effort, linked to a re-engagement requirement by
 * JobSearchRequirementReEngagementId, with counts, a contact method code, a status and audit
 * fields.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
    public class JobSearchReEngagementEffort
    {
        public int JobSearchReEngagementEffortId { get; set; }

        public int JobSearchRequirementReEngagementId { get; set; }

        public long ApplicationEmailHistoryId { get; set; }

        /// <summary>
        /// Nullable, so an absent value differs from zero, whereas JobCountReported always has a
        /// value.
        /// </summary>
        public int? JobCountSatisfactory { get; set; }

        public int JobCountReported { get; set; }

        public string MethodOfContactCode { get; set; }

        public string StatusCode { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime UpdatedOn { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }
    }
}
