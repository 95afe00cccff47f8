/*
 * Holds one job application record as plain settable properties, covering the job, contacts,
 * documents, status and evidence. Two properties take a different JSON name through Newtonsoft
 * attributes, and the rest carry no attribute.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ApplicationHistory
    {
        public long ID { get; set; }
        public long JobID { get; set; }
        public string JobTitle { get; set; }
        public string JobLocation { get; set; }
        public string WorkTypeCode { get; set; }
        public string WorkType { get; set; }
        //Employer Industry
        [JsonProperty("Industry")]
        public string IndustryCode { get; set; }
        public string IndustryDescription { get; set; }
        public string OccupationCode { get; set; }
        public string OccupationDescription { get; set; }
        public string AgentName { get; set; }
        public string ContactName { get; set; }
        public string AgentPhone { get; set; }
        public string AgentEmailAddress { get; set; }
        public string CreatedByUser { get; set; }
        public string NLRExplanation { get; set; }
        /// <summary>
        /// ApplicationID is a nullable long kept apart from ID, so a record can exist with no
        /// application id.
        /// </summary>
        public long? ApplicationID { get; set; }
        /// <summary>
        /// ApplicationSentDate is non-nullable, so an unset value stays DateTime.MinValue, while
        /// ApplicationStatusDate below can be null.
        /// </summary>
        public DateTime ApplicationSentDate { get; set; }
        public string ApplicationMethod { get; set; }
        public string ApplicationMethodDescription { get; set; }
        public int? CoverLetterID { get; set; }
        public int? ResumeID { get; set; }
        public string ResumeTitle { get; set; }
        public string CoverLetterTitle { get; set; }
        /// <summary>
        /// The JSON name ApplicationStatus fills ApplicationStatusCode, in the same way Industry
        /// fills IndustryCode above.
        /// </summary>
        [JsonProperty("ApplicationStatus")]
        public string ApplicationStatusCode { get; set; }
        public string ApplicationStatusDescription { get; set; }
        public DateTime? ApplicationStatusDate { get; set; }
        public string Notes { get; set; }
        public string AdvertisedByCategoryCode { get; set; }
        public string AdvertisedByCategory { get; set; }

        public string AdvertisedByCode { get; set; }
        public string AdvertisedBy { get; set; }
        public string AdvertisedByOther { get; set; }
        public string ExternalSourceCode { get; set; }
        public string ExternalSource { get; set; }
        public byte[] Version { get; set; }
        public long? JSKJobApplicationEvidenceID { get; set; }
        /// <summary>
        /// byte? holds only 0 to 255 or null, so a larger job count cannot be stored here.
        /// </summary>
        public byte? NumberOfJobs { get; set; }
        public Guid DocumentStoreGuid { get; set; }
        /// <summary>
        /// The nullable int lets a record carry no requirement link.
        /// </summary>
        public int? ReEngagementRequirementId { get; set; }
        public string EvidenceDocumentTitle { get; set; }
        public bool IsSavedToReEngagement { get; set; }
        public bool IsProviderApplication { get; set; }
        public int NoOfProviderAddedJobs { get; set; }
        public int UnsatisfactoryJobCount { get; set; }
        public string UnSatisfactoryReason { get; set; }
        public bool IsDuplicateApplication { get; set; }
        public bool EmployerContacted { get; set; }
        public bool PreviousPeriodOpen { get; set; }
    }
}
