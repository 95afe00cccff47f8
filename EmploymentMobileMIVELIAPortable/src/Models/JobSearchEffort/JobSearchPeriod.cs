using Newtonsoft.Json;
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// Class used for both data and view model. Date property conversion to work in
    /// xamarin.
    /// </summary>
    public class JobSearchPeriod
    {
        /// <summary>
        /// Unlike the other ids here, this one is an int.
        /// </summary>
        public int JobSearchRequirementPeriodId { get; set; }
        public long JobSeekerId { get; set; }
        public string StatusCode { get; set; }
        /// <summary>
        /// The DateTime fields here are not nullable, so a missing value reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime StatusDateTime { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Total number of jobs required to be applied for.
        /// If <see cref="ProviderComments"/> is populated, this field will appear blank.
        /// </summary>
        public short? MiveliaJobCount { get; set; }
        /// <summary>
        /// Total number of Proof of Job applications submitted by a Jobseeker in a Job Search Activity Period where a Capability Interview was not conducted for the  
        /// Jobseeker in the Period.(Total for matching parameters)
        /// The proof of job application must be a job that matches the participants target jobs.
        /// The proof of job application must have a job application date that matches the participants job search effort requirement.
        /// The job application must not be marked as unacceptable.
        /// </summary>
        public short? MiveliaApplicationsCount { get; set; }
        /// <summary>
        /// When ProviderComments has a value, MiveliaJobCount is expected to be blank, as its summary
        /// says.
        /// </summary>
        public string ProviderComments { get; set; }
        /// <summary>
        /// Total number of Proof of Job applications submitted by a Jobseeker in a Job Search Activity Period where a Capability Interview was not conducted for the  
        /// Jobseeker in the Period and the proof of job application is a Provider Referral.(Total for matching parameters) 
        /// The proof of job application must be a job that matches the participants target jobs. 
        /// The proof of job application must have a job application date that matches the participants job search effort requirement. 
        /// The job application count must not be marked as unacceptable.
        /// </summary>
        public short? ReferralCount { get; set; }
        /// <summary>
        /// Total number of Proof of Job applications that the Jobseeker provided with evidence.
        /// </summary>
        public short? JobApplicationWithProofCount { get; set; }
        /// <summary>
        /// Total number of Proof of Job applications that the Jobseeker did not provide with evidence.
        /// </summary>
        public short? JobApplicationWithoutProofCount { get; set; }
        /// <summary>
        /// Total of job applications that a Jobseeker submitted in a Job Search Activity Period that were found to be unacceptable after an Online Job Seeker Contact.
        /// </summary>
        public short? UnacceptableCount { get; set; }
        /// <summary>
        /// Total number of job search records for a Jobseeker and Job Search Activity Period with the Exemption Flag set to True.(Total for matching parameters)
        /// </summary>
        public bool? ExemptionFlag { get; set; }
        /// <summary>
        /// The HTML for the reason why a Jobseeker requests a Job Search Activity Required Job Applications exemption, eg. 
        /// participation in paid work, self-employment, etc..
        /// </summary>
        public string JobSeekerExcuseCode { get; set; }
        /// <summary>
        /// Total number of Job Applications that are marked as unacceptable after an Online Job Seeker Contact.
        /// </summary>
        public string UnsatisfactoryComments { get; set; }
        /// <summary>
        /// The nullable counts and flags keep a missing value as null, so it can be told apart from
        /// a real zero or false.
        /// </summary>
        public short? ProrataCount { get; set; }
        public bool? EsaChangeFlag { get; set; }
        public bool? TaskReminderFlag { get; set; }
        /// <summary>
        /// PaidWorkHours is a short, so it holds whole hours only.
        /// </summary>
        public short? PaidWorkHours { get; set; }
        public short? ExemptionDaysCount { get; set; }
        public short? RequiredCount { get; set; }
        /// <summary>
        /// This property will be used when updating a JSE as the service will need to update the required record
        /// and will use this number to check for concurrency.
        /// </summary>
        /// <value>The optimistic concurrency check value.</value>
        public string OptimisticConcurrencyCheckValue { get; set; }
        /// <summary>
        /// The assessment window may be absent. Both ends are nullable and may be null
        /// independently.
        /// </summary>
        public DateTime? AssessmentStartDate { get; set; }
        public DateTime? AssessmentEndDate { get; set; }
        public string AssessmentReasonCode { get; set; }
        /// <summary>
        /// PlanItemId is null when no plan item is linked.
        /// </summary>
        public int? PlanItemId { get; set; }
        public short? MiveliaUploadCount { get; set; }
        public string ContactUserEmail { get; set; }
        public string ContactUserName { get; set; }
        public string ContactUserPhone { get; set; }
        public string ExternalAgencyComments { get; set; }
        /// <summary>
        /// Indicates whether this is a previous JSE or current JSE period.
        /// </summary>
        public bool PreviousPeriodOpen { get; set; }
    }
}
