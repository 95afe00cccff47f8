/*
 * Holds one capability assessment record for a jobseeker: its identifiers, assessment date, site
 * and several status and outcome codes. It has no logic, so every value comes from whoever fills
 * it in or deserializes it.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    /// <summary>
    /// This class represents a live Capability Assessment.
    /// </summary>
    public class CapabilityAssessment
    {
        public long JobseekerId { get; set; }

        public int CapabilityAssessmentId { get; set; }

        public int NonComplianceSeriesId { get; set; }

        public int ReEngagementRequirementId { get; set; }

        public DateTime AssessmentDate { get; set; }

        public string SiteCode { get; set; }

        public string CapabilityAssessmentVersionCode { get; set; }

        public string StatusCode { get; set; }

        public string OutcomeStatusCode { get; set; }

        public string OutcomeReasonCode { get; set; }

        /// <summary>
        /// Kept as an opaque string; nothing in this class reads or changes it.
        /// </summary>
        public string OptimisticConcurrencyCheckValue { get; set; }
    }
}
