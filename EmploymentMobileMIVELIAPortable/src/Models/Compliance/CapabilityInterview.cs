/*
 * Holds one capability interview record for a jobseeker, with its identifiers, interview date,
 * site and outcome and status codes, plus who created or last updated it and when. It is a plain
 * settable data carrier with no behaviour.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    /// <summary>
    /// This class represents an instance of a Capability Interview.
    /// </summary>
    public class CapabilityInterview
    {
        public long JobseekerId { get; set; }

        public DateTime InterviewDate { get; set; }

        public int CapabilityInterviewId { get; set; }

        public string CapabilityInterviewVersionCode { get; set; }

        public int NonComplianceSeriesId { get; set; }

        public string OutcomeCode { get; set; }

        public int ReEngagementRequirementId { get; set; }

        public string ReasonCode { get; set; }

        public string SiteCode { get; set; }

        public string StreamEligibilityCode { get; set; }

        public string StatusCode { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// CreatedOn and UpdatedOn are nullable, unlike InterviewDate, so a record can exist
        /// without audit timestamps.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedOn { get; set; }
    }
}
