/*
 * Holds one commenced-job record for a jobseeker: ids, status, dates, job and occupation details,
 * address, work and tenure types, weekly hours, employer contact details, audit fields and a
 * version string. It stores values only, with no behaviour.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class CommencedJob
    {
        public long CommencedJobId { get; set; }
        public long JobSeekerId { get; set; }
        /// <summary>
        /// This is an int? here, while other models in this document use long? for a re-engagement
        /// requirement id.
        /// </summary>
        public int? ReengagementRequirementId { get; set; }
        public string StatusCode { get; set; }
        /// <summary>
        /// CommencementDate is required (non-nullable), while EffectiveDate may be null.
        /// </summary>
        public DateTime CommencementDate { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public string JobTitle { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Locality { get; set; }
        public string PostCode { get; set; }
        public string StateCode { get; set; }
        public string OccupationCode { get; set; }
        public string OccupationCategory { get; set; }
        public string OccupationDescription { get; set; }
        public string VacancyTypeCode { get; set; }
        public string WorkTypeCode { get; set; }
        public string WorkType { get; set; }
        public string TenureTypeCode { get; set; }
        public string Tenure { get; set; }
        /// <summary>
        /// byte? limits the value to whole hours from 0 to 255, or null.
        /// </summary>
        public byte? HoursPerWeek { get; set; }
        public string EmployerName { get; set; }
        public string Abn { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public string Website { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// Version is a string here, while Work stores its Version as a byte array.
        /// </summary>
        public string Version { get; set; }
    }
}
