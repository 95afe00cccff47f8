/*
 * Summary of a re-engagement job-search requirement: required, submitted and satisfactory job
 * counts, four flags, effort counts, the previous period end date and the
 * JobSearchReEngagementEffort items.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
    public class JobSearchRequirementReEngagement
    {
        public int ReEngagementRequirementId { get; set; }

        public int JobSearchRequirementReEngagementId { get; set; }

        public int JobCountRequired { get; set; }

        public int JobCountSubmitted { get; set; }

        public int JobCountSatisfactory { get; set; }

        public bool ImproveQualityFlag { get; set; }

        public bool MethodVarietyFlag { get; set; }

        public bool ProviderQaFlag { get; set; }

        public bool IndustryVarietyFlag { get; set; }

        /// <summary>
        /// These are stored counts, not derived from JobSearchReEngagementEfforts, so they can
        /// differ from that list.
        /// </summary>
        public int JobEffortsSubmitted { get; set; }

        public int JobEffortsSatisfactory { get; set; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<JobSearchReEngagementEffort> JobSearchReEngagementEfforts { get; set; }

        public DateTime JobSearchPreviousPeriodEndDate { get; set; }
    }
}
