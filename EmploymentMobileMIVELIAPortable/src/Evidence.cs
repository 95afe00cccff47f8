/*
 * Carries one piece of job application evidence: an image URL and file name or an attached
 * FileItem, a count of jobs applied, and a flag for adding it to re-engagement.
 */
using Employment.Mobile.MIVELIA.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class Evidence
    {
        public string JobApplicationId { get; set; }

        public string JobApplicationEvidenceId { get; set; }

        public string ImageUrl { get; set; }

        public string FileName { get; set; }

        public int NumberOfJobsApplied { get; set; }

        public string DocumentTitle { get; set; }

        public bool AddToReEngagement { get; set; }

        public string RequirementTypeCode { get; set; }

        public FileItem FileItem { get; set; }
    }
}
