/*
 * Holds one job interview record for a jobseeker: ids, status, dates, job and employer contact
 * details, interview method, notes, a concurrency string and audit timestamps.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobInterview
    {
        public long JobInterviewId { get; set; }
        public long JobSeekerId { get; set; }
        public int? ReengagementRequirementId { get; set; }
        public string StatusCode { get; set; }
        /// <summary>
        /// InterviewDate is non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime InterviewDate { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public string JobTitle { get; set; }
        public string Location { get; set; }
        public string EmployerName { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public string InterviewMethod { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Opaque string; nothing here reads or changes it.
        /// </summary>
        public string OptimisticConcurrencyCheckValue { get; set; }
        public DateTime? CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
    }
}
