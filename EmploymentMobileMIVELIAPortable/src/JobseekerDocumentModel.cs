using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;

namespace Employment.Mobile.MIVELIA.Portable
{
    using Newtonsoft.Json;

    /// <summary>
    /// JobSeekerDocumentModel - Model that includes attributes with regards to JobSeeker resumes
    /// </summary>
    public class JobseekerDocumentModel
    {
        /// <summary>
        /// Gets or sets Id of the CoverLetter or Resume
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets title/Name of the resume or CoverLetter
        /// </summary>
        [JsonProperty("Name")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Resume or CoverLetter is the default
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets last updated information of the Resume or CoverLetter
        /// </summary>
        public string LastUpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets last updated Date information of the Resume or CoverLetter
        /// </summary>
        public string LastUpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the timestamp for concurrency detection and avoid stale data updates.
        /// </summary>
        public string TimeStamp { get; set; }

        /// <summary>
        /// Tells a resume from a cover letter when both are held as this same model.
        /// </summary>
        public JobSeekerDocumentType JobSeekerDocumentType { get; set; }
    }
}
