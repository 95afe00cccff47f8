/*
 * Evidence document, identified by Guid and name, linked to a job application through
 * JobApplicationId; NumberOfJobs is a byte, so it holds 0 to 255.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class JobApplicationEvidence
    {
        public long JobApplicationEvidenceId { get; set; }
        public long JobApplicationId { get; set; }
        public byte NumberOfJobs { get; set; }
        public string DeletedBy { get; set; }
        public string DeletedReason { get; set; }
        public Guid DocumentId { get; set; }
        public string DocumentName { get; set; }
        public bool IsDeleted { get; set; }
    }
}
