/*
 * Plain data holder for one job application: job and agent details, resume and cover-letter
 * references, application status, how the vacancy was found, re-engagement links and an optional
 * nested JobApplicationEvidence. It has no logic, and every member is a public auto-property, so
 * values are only what callers assign. Nullable members let "not supplied" differ from a default
 * value, while non-nullable ones fall back to their type default.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    using System;

    public class JobApplication
    {
        public long Id { get; set; }

        public long JobId { get; set; }

        public int? CandidateId { get; set; }

        public string JobTitle { get; set; }

        public string JobLocation { get; set; }

        public string WorkType { get; set; }

        public string WorkTypeCode { get; set; }

        public string ApplicationMethod { get; set; }

        public string ApplicationMethodDescription { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue; EffectiveApplicationSentDate
        /// is nullable and can be absent on its own.
        /// </summary>
        public DateTime ApplicationSentDate { get; set; }

        public DateTime? EffectiveApplicationSentDate { get; set; }

        public string AgentName { get; set; }

        public string ContactName { get; set; }

        public string AgentPhone { get; set; }

        public string AgentEmailAddress { get; set; }

        /// <summary>
        /// Nullable and separate from Id, so a record can have an Id while this stays null.
        /// </summary>
        public long? ApplicationId { get; set; }

        public string Industry { get; set; }

        public string Occupation { get; set; }

        public string OccupationDescription { get; set; }

        public string EncryptedApplicationId { get; set; }

        public string ApplicationStatus { get; set; }

        public string ApplicationStatusDescription { get; set; }

        public DateTime? ApplicationStatusDate { get; set; }

        public int? ResumeCandidateDocumentId { get; set; }

        public int? CoverLetterCandidateDocumentId { get; set; }

        public string CandidateNotificationStatus { get; set; }

        /// <summary>
        /// Stored apart from ResumeCandidateDocumentId and CoverLetterCandidateDocumentId; nothing
        /// here keeps a flag and its id in step.
        /// </summary>
        public bool ResumeExists { get; set; }

        public bool CoverLetterExists { get; set; }

        public string ResumeTitle { get; set; }

        public string CoverLetterTitle { get; set; }

        public string VacancyFoundMethod { get; set; }

        public string VacancyFoundMethodCode { get; set; }

        public string VacancyAdvertiserType { get; set; }

        public string VacancyAdvertiserTypeCode { get; set; }

        public string VacancyAdvertiser { get; set; }

        public string VacancyAdvertiserCode { get; set; }

        public string VacancyAdvertiserOther { get; set; }

        public string Notes { get; set; }

        public string Version { get; set; }

        public string RecordStatus { get; set; }

        /// <summary>
        /// Three states: null means unset, which is distinct from false.
        /// </summary>
        public bool? IsProfileAttached { get; set; }

        /// <summary>
        /// Null until assigned, so check it before reading its members.
        /// </summary>
        public JobApplicationEvidence Evidence { get; set; }

        public int? ReEngagementRequirementId { get; set; }

        public bool IsSavedToReEngagement { get; set; }

        public bool IsProviderApplication { get; set; }

        public bool IsDuplicateApplication { get; set; }

        public bool EmployerContacted { get; set; }

        public string RequirementTypeCode { get; set; }

        public bool? IsAdvertised { get; set; }
    }
}
