/*
 * Job-search requirement figures for one period: required, submitted and satisfactory job counts,
 * three flags, a status code, link ids and optional audit stamps.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
    public class EvidenceJobSearchRequirementPeriod
    {
        public bool IndustryVarietyFlag { get; set; }

        public bool MethodVarietyFlag { get; set; }

        public bool ImproveQualityFlag { get; set; }

        /// <summary>
        /// The three counts are independent ints; nothing here checks satisfactory against
        /// submitted, or either against required.
        /// </summary>
        public int JobCountSatisfactory { get; set; }

        public int JobCountSubmitted { get; set; }

        public int JobCountRequired { get; set; }

        public string StatusCode { get; set; }

        public int JobSearchRequirementPeriodId { get; set; }

        public bool DefaultEvidenceFlag { get; set; }

        public int NonComplianceEventId { get; set; }

        public int JobSearchRequirementPeriodLinkId { get; set; }

        public DateTime? UpdatedOn { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        public string CreatedBy { get; set; }
    }
}
