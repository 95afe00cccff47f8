/*
 * Carries the fields of an email job application, each bound to its same-named JSON property
 * through Newtonsoft attributes. It covers the job, the applicant's contact details, the chosen
 * resume and cover letter with their titles, and the agent address.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobApplyEmail
    {
        [JsonProperty("JobID")]
        public long JobID { get; set; }

        [JsonProperty("Email")]
        public string Email { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Phone")]
        public string Phone { get; set; }

        /// <summary>
        /// ResumeID and CoverLetterID are non-nullable longs, so an unselected document stays 0.
        /// </summary>
        [JsonProperty("ResumeID")]
        public long ResumeID { get; set; }

        [JsonProperty("CoverLetterID")]
        public long CoverLetterID { get; set; }

        [JsonProperty("AdditionalInfo")]
        public string AdditionalInfo { get; set; }

        [JsonProperty("AgentEmailAddress")]
        public string AgentEmailAddress { get; set; }

        [JsonProperty("ResumeTitle")]
        public string ResumeTitle { get; set; }

        [JsonProperty("CoverLetterTitle")]
        public string CoverLetterTitle { get; set; }
    }
}
