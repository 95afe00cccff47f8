/*
 * Holds one work entry for a jobseeker: its ids, work type and status, employer contact details,
 * hours worked, optional evidence reference and file, an optional re-engagement link, a deleted
 * flag, audit fields and two version values.
 */
using System;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class Work
    {
        public long WorkId { get; set; }
        public long WorkReferenceId { get; set; }
        public long JobSeekerId { get; set; }
        public string WorkType { get; set; }
        public string StatusCode { get; set; }
        public string EmployerName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
        public string ContactName { get; set; }
        public string ABN { get; set; }
        /// <summary>
        /// decimal, so fractional hours can be stored exactly.
        /// </summary>
        public decimal HoursWorked { get; set; }
        /// <summary>
        /// EvidenceReference and FileItem are both optional references to supporting evidence for
        /// this entry.
        /// </summary>
        public Guid? EvidenceReference { get; set; }
        public FileItem FileItem { get; set; }
        public long? ReEngagementRequirementId { get; set; }
        /// <summary>
        /// A deleted entry is kept with this flag set rather than removed from the object.
        /// </summary>
        public bool IsDeleted { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// This class holds both a raw byte-array Version and a string
        /// OptimisticConcurrencyCheckValue; keep both as received.
        /// </summary>
        public byte[] Version { get; set; }
        public string OptimisticConcurrencyCheckValue { get; set; }
    }
}
