/*
 * Gathers a job seeker's compliance position into one object: demerit and strike counts, pending
 * flags, contact and penalty details, zone values and an optional ComplianceBanner. It only stores
 * values, except that IsConfirmed has a default.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    /// <summary>
    /// This class represents the Compliance status of a job seeker
    /// </summary>
    public class ComplianceStatus
    {
        public int ConfirmedDemerits { get; set; }

        public int ConfirmedStrikes { get; set; }

        public bool HasPendingDemerits { get; set; }

        public bool HasPendingStrikes { get; set; }

        /// <summary>
        /// Defaults to true, so a status built without setting this reads as confirmed.
        /// </summary>
        public bool IsConfirmed { get; set; } = true;

        public bool IsContactRequired { get; set; }

        public bool IsWorkRefusal { get; set; }

        public bool IsStudy { get; set; }

        public string ProviderPhoneNumber { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ServingPenaltyEndDate { get; set; }

        public JobSeekerComplianceZone JobSeekerComplianceZone { get; set; }

        public JobSeekerPreComplianceZone JobSeekerPreComplianceZone { get; set; }

        public ComplianceBanner ComplianceBanner { get; set; }
    }
}
